// Part of the stand-in for the Unity engine: Social and a local social platform that records achievement progress.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.Impl;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public static class Social
    {
        static ISocialPlatform s_active;

        static Social() { PlayerLoop.Resetting += () => s_active = null; }

        public static ISocialPlatform Active { get { return s_active ?? (s_active = new Local()); } }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Active.ReportProgress(achievementID, progress, callback); }
        public static void LoadAchievements(Action<IAchievement[]> callback) { Active.LoadAchievements(callback); }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface IAchievement
    {
        string id { get; set; }
        double percentCompleted { get; set; }
    }

    public interface ISocialPlatform
    {
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void LoadAchievements(Action<IAchievement[]> callback);
    }

    /// <summary>The platform on a device with none: keeps reported progress in memory.</summary>
    public class Local : ISocialPlatform
    {
        readonly Dictionary<string, Achievement> m_achievements = new Dictionary<string, Achievement>();

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Achievement a;
            if (!m_achievements.TryGetValue(achievementID, out a)) m_achievements[achievementID] = a = new Achievement { id = achievementID };
            a.percentCompleted = progress;
            if (callback != null) callback(true);
        }

        public void LoadAchievements(Action<IAchievement[]> callback)
        {
            if (callback != null) callback(m_achievements.Values.Cast<IAchievement>().ToArray());
        }
    }
}

namespace UnityEngine.SocialPlatforms.Impl
{
    public class Achievement : IAchievement
    {
        public string id { get; set; }
        public double percentCompleted { get; set; }
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    /// <summary>
    /// Unlike Unity's, this GameCenterPlatform reaches no Game Center service and only keeps
    /// reported progress in memory, as Local does.
    /// </summary>
    public class GameCenterPlatform : Local { }
}
