using System;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using NorviVo.Engine;
using UnityEngine.StandIn;
using Xunit;

namespace Tests
{
    /// <summary>The example's scenes on a fresh stand-in, and a person's clicks on the console host.</summary>
    static class Host
    {
        /// <summary>Destroys everything, copies the game's resources into Resources and registers the example's scenes and prefabs.</summary>
        public static void Reset()
        {
            PlayerLoop.Reset();
            EngineSettings.m_instance = null;
            string from = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GameResources");
            foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
            {
                string to = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources", file.Substring(from.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(to));
                File.Copy(file, to, true);
            }
            Assembly player = Assembly.Load("Player");
            Type scenes = player.GetType("Scenes");
            PlayerLoop.RegisterScene("Menu", (Action)Delegate.CreateDelegate(typeof(Action), scenes.GetMethod("Menu")));
            PlayerLoop.RegisterScene("OTC2", (Action)Delegate.CreateDelegate(typeof(Action), scenes.GetMethod("Game")));
            player.GetType("Prefabs").GetMethod("Register").Invoke(null, null);
        }

        static Match Control(string label) => Regex.Match(ConsoleHost.Screen(), @"^\[(\d+)\] " + Regex.Escape(label), RegexOptions.Multiline);

        public static bool Has(string control) => Control(control).Success;

        public static string Number(string control)
        {
            Assert.True(Has(control), control + " is not shown in:\n" + ConsoleHost.Screen());
            return Control(control).Groups[1].Value;
        }

        /// <summary>Clicks the control with that label and lets the game run; gives the screen.</summary>
        public static string Click(string control)
        {
            ConsoleHost.Command(Number(control));
            ConsoleHost.Settle();
            return ConsoleHost.Screen();
        }
    }
}
