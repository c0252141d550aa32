using System;
using System.IO;
using System.Linq;
using Helper.UI;
using NorviVo.Network;
using NorviVo.Template.Classic;
using Newtonsoft.Json.Linq;
using UnityEngine.StandIn;
using Xunit;
using static Tests.Host;
using static Tests.Online.Online;

namespace Tests.Online
{
    /// <summary>O6 and O7 on the example's game scene, through the console host; the partner's device plays through raw posts.</summary>
    [Collection("Unity")]
    public class OnlineGameTests : IClassFixture<GameServerFixture>
    {
        private readonly GameServerFixture m_server;
        private string m_partner, m_room;

        public OnlineGameTests(GameServerFixture server)
        {
            m_server = server;
            Reset(server.url);
        }

        private JObject Partner(string endpoint, params string[] fields)
        {
            return m_server.Post(endpoint, new[] { "token", m_partner }.Concat(fields).ToArray());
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
            TapUntil(HardCodedMessages.GetMessage("Other turn"), false);
            Partner("update-room", "room", m_room, "request", "1", "punchline", "1");
            ConsoleHost.Settle();
            TapUntil("Look, stairs up to the lamp!");
            Assert.Contains("Let's climb to the lighthouse.", ConsoleHost.Screen());
            Click("Look, stairs up to the lamp!");
            Assert.Equal("1-5", (string)Partner("get-room-data", "id", m_room)["history"]);
        }

        [Fact]
        public void O6_EachDevicePlaysItsSideOfTheRoom()
        {
            PlayFirstTurns();
            Partner("update-room", "room", m_room, "request", "3", "punchline", "8");
            ConsoleHost.Settle();
            TapUntil("Let's climb to the lamp.", false);
            TapUntil("Light the lamp!");
        }

        [Fact]
        public void O7_WhenThePartnerQuitsTheGameGoesOnOffline()
        {
            PlayFirstTurns();
            Partner("delete-room", "id", m_room);
            ConsoleHost.Settle();
            Assert.Contains(HardCodedMessages.GetMessage("PartnerQuit"), ConsoleHost.Screen());
            Click("OK");

            Assert.True(File.Exists(Save));
            Assert.Equal(false, PlayerSettings.instance.Get("Online"));
            Assert.Equal(0, (int)m_server.Post("get-rooms-number", "token", AsynchronousNetwork.instance.token)["result"]);
            // Offline, the bot answers for the partner: the higher priority of 7 and 8.
            TapUntil("Let's climb to the lamp.", false);
        }
    }
}
