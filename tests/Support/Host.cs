using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text.RegularExpressions;
using NorviVo.Engine;
using NorviVo.Template.Classic;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Tests
{
    /// <summary>The example's scenes on a fresh stand-in, a person's clicks on the console host, and the stand-in servers.</summary>
    static class Host
    {
        public const string Tap = "Tap to continue";

        public static string Save => Path.Combine(Application.persistentDataPath, "save.bytes");

        /// <summary>Destroys everything, copies the game's resources into Resources and registers the example's scenes and prefabs;
        /// in English, with an empty save folder and no news service (its fetch fails at once).</summary>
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
            Persistent();
            Language.instance.SetLanguage("English");
            BrideNix.AbstractService.SERVER_URL = "http://127.0.0.1:9";
        }

        /// <summary>An empty save folder for Application.persistentDataPath; gives it.</summary>
        public static string Persistent()
        {
            string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "persistent");
            if (Directory.Exists(dir))
                Directory.Delete(dir, true);
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dir);
            return dir;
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

        /// <summary>Taps on until the control (or, not a control, the text) shows.</summary>
        public static void TapUntil(string shown, bool control = true)
        {
            Func<bool> done = () => control ? Has(shown) : ConsoleHost.Screen().Contains(shown);
            for (int i = 0; i < 20 && !done(); i++)
                Click(Tap);
            Assert.True(done(), shown + " is not shown in:\n" + ConsoleHost.Screen());
        }

        public static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        /// <summary>Starts a stand-in server of the test folder under mono; each line it prints goes to line.</summary>
        public static Process Server(string exe, string args, Action<string> line)
        {
            var server = new Process { StartInfo = new ProcessStartInfo("mono", exe + " " + args)
                { UseShellExecute = false, RedirectStandardOutput = true, WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory } };
            server.OutputDataReceived += (s, e) => { if (e.Data != null) line(e.Data); };
            server.Start();
            server.BeginOutputReadLine();
            return server;
        }
    }
}
