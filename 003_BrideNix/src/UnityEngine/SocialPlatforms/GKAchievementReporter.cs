/*
 * Reports achievement progress. When Game Center is the active social platform on an iPhone
 * player, it calls a native plugin linked into the player; otherwise it uses Unity's
 * Social.ReportProgress.
 */
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;
using UnityEngine.SocialPlatforms.Impl;

namespace UnityEngine.SocialPlatforms
{
    public class GKAchievementReporter
    {
        // Native plugin interface
        [DllImport("__Internal")]
        private static extern void _ReportAchievement(string achievementID, float progress, bool showsCompletionBanner);
        public static void ReportAchievement(string achievementID, float progress, bool showsCompletionBanner)
        {
            // Use the native plugin only on an iOS device with Game Center
            if (Social.Active is UnityEngine.SocialPlatforms.GameCenter.GameCenterPlatform && UnityEngine.Application.platform == RuntimePlatform.IPhonePlayer)
            {
                _ReportAchievement(achievementID, progress, showsCompletionBanner);
            }
            else
            {
                // This path drops showsCompletionBanner and passes no completion callback, so the
                // result is not observed.
                Social.ReportProgress(achievementID, progress, null);
            }
        }
        
    }
}
