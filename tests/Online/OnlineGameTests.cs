using System;
using System.IO;
using System.Linq;
using Helper.UI;
using NorviVo.Network;
using NorviVo.Template.Classic;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static Tests.Host;
using static Tests.Online.Online;

namespace Tests.Online
{
    /// <summary>O6 and O7 on the example's game scene, through the console host; the partner's device plays through raw posts.</summary>
    [Collection("Unity")]
    public class OnlineGameTests : IClassFixture<GameServerFixture>, IDisposable
    {
        private readonly GameServerFixture m_server;
        private readonly string m_save = Path.Combine(Application.persistentDataPath, "save.bytes");
        private string m_partner, m_room;

        public OnlineGameTests(GameServerFixture server)
        {
            m_server = server;
            Reset(server.url);
            File.Delete(m_save);
        }

        public void Dispose()
        {
            File.Delete(m_save);
        }

        private JObject Partner(string endpoint, params string[] fields)
        {
            return m_server.Post(endpoint, new[] { "token", m_partner }.Concat(fields).ToArray());
        }

        /// <summary>Taps on while the story waits for a tap; gives the screen then.</summary>
        private static string Tap()
        {
            for (int i = 0; i < 20 && ConsoleHost.Screen().Contains(HardCodedMessages.GetMessage("Tap")); i++)
                Click(HardCodedMessages.GetMessage("Tap"));
            return ConsoleHost.Screen();
        }

        /// <summary>
        /// The partner ("Bo", player 1) waits for a partner, this device finds it as player 2 ("Ann"):
        /// the room's names show; the partner's choice comes through the room, this device's goes to it.
        /// </summary>
        private void PlayFirstTurns()
        {
            Connect();
            m_partner = m_server.Account(Name());
            Partner("find-random-partner", "name", "Bo", "player", "0");
            Start(1).FindPartner();
            ConsoleHost.Settle();
            m_room = AsynchronousNetwork.instance.roomID;
            Assert.Contains("Bo and Ann wait for the last boat.", ConsoleHost.Screen());
            Assert.Contains(HardCodedMessages.GetMessage("Other turn"), Tap());
            Partner("update-room", "room", m_room, "request", "1", "punchline", "1");
            ConsoleHost.Settle();
            Assert.Contains("Let's climb to the lighthouse.", Tap());
            Click("Look, stairs up to the lamp!");
            Assert.Equal("1-5", (string)Partner("get-room-data", "id", m_room)["history"]);
        }

        [Fact]
        public void O6_EachDevicePlaysItsSideOfTheRoom()
        {
            PlayFirstTurns();
            Partner("update-room", "room", m_room, "request", "3", "punchline", "8");
            ConsoleHost.Settle();
            Assert.Contains("Let's climb to the lamp.", Tap());
            Assert.Contains("Light the lamp!", ConsoleHost.Screen());
        }

        [Fact]
        public void O7_WhenThePartnerQuitsTheGameGoesOnOffline()
        {
            PlayFirstTurns();
            Partner("delete-room", "id", m_room);
            ConsoleHost.Settle();
            Assert.Contains(HardCodedMessages.GetMessage("PartnerQuit"), ConsoleHost.Screen());
            Click("OK");

            Assert.True(File.Exists(m_save));
            Assert.Equal(false, PlayerSettings.instance.Get("Online"));
            Assert.Equal(0, (int)m_server.Post("get-rooms-number", "token", AsynchronousNetwork.instance.token)["result"]);
            // Offline, the bot answers for the partner: the higher priority of 7 and 8.
            Assert.Contains("Let's climb to the lamp.", Tap());
        }
    }
}
