using System;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;
using NorviVo.Adjustable;
using NorviVo.Engine;
using NorviVo.Network;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Tests.Online
{
    /// <summary>The stand-in game server on a free loopback port, started for a test class and stopped after it.</summary>
    public sealed class GameServerFixture : IDisposable
    {
        private readonly Process m_server;

        public readonly string url;

        /// <summary>The server's line for each request, as it prints them.</summary>
        public readonly System.Collections.Generic.List<string> log = new System.Collections.Generic.List<string>();

        public GameServerFixture()
        {
            int port = Host.FreePort();
            url = "http://127.0.0.1:" + port + "/";
            var listening = new ManualResetEventSlim();
            m_server = Host.Server("GameServer.exe", port.ToString(), line =>
            {
                if (line.StartsWith("GameServer listening")) listening.Set();
                else lock (log) log.Add(line);
            });
            Assert.True(listening.Wait(30000), "the game server did not start");
        }

        /// <summary>A form post, as the partner's device sends it.</summary>
        public JObject Post(string endpoint, params string[] fields)
        {
            var form = new NameValueCollection();
            for (int i = 0; i < fields.Length; i += 2)
                form.Add(fields[i], fields[i + 1]);
            using (var client = new WebClient())
                return JObject.Parse(Encoding.UTF8.GetString(client.UploadValues(url + endpoint, form)));
        }

        /// <summary>A new account, password "secret"; gives its token.</summary>
        public string Account(string name)
        {
            return (string)Post("create", "username", name, "email", name + "@example.com", "password", "secret")["token"];
        }

        public void Dispose()
        {
            m_server.Kill();
            m_server.WaitForExit();
        }
    }

    static class Online
    {
        /// <summary>A fresh stand-in with the game's resources and scenes, the settings' "Server" pointing at url.</summary>
        public static void Reset(string url)
        {
            Host.Reset();
            EngineSettings.instance.fields["Server"] = url;
        }

        public static string Name() => "p" + Guid.NewGuid().ToString("N").Substring(0, 10);

        /// <summary>Runs frames until done, for at most 20 s.</summary>
        public static void Until(Func<bool> done)
        {
            var watch = Stopwatch.StartNew();
            while (!done() && watch.ElapsedMilliseconds < 20000)
            {
                if (PlayerLoop.Busy)
                    Thread.Sleep(1);
                PlayerLoop.Frame();
            }
            Assert.True(done());
        }

        public static InputField Field(string text)
        {
            var field = new GameObject("Field").AddComponent<InputField>();
            field.text = text;
            return field;
        }

        /// <summary>A new account, signed in by the client; gives its name.</summary>
        public static string Connect()
        {
            string me = Name();
            bool done = false;
            AsynchronousNetwork.instance.Create(me, me + "@example.com", "secret", (e, r) => done = true);
            Until(() => done && AsynchronousNetwork.instance.connected);
            return me;
        }

        /// <summary>The online start, as the menu holds it, on the given side under the name "Ann".</summary>
        public static StartOnlineGame Start(int side)
        {
            ((GameLoaderData)EngineSettings.instance.fields["Loader Data"]).player = side;
            var start = new GameObject("Start").AddComponent<StartOnlineGame>();
            start.sceneName = "OTC2";
            start.officerName = Field("Ann");
            start.finder = new GameObject("Find").AddComponent<FindRandomPartner>();
            start.checker = new GameObject("Check").AddComponent<CheckInvitation>();
            start.checker.onResponse.AddListener(start.Play);
            return start;
        }
    }
}
