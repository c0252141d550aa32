using System;
using System.IO;
using System.Linq;
using Helper.UI;
using Helper.Utilities;
using NorviVo.Network;
using NorviVo.Template.Classic;
using Newtonsoft.Json.Linq;
using UnityEngine.SceneManagement;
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
            Meet();
            Partner("update-room", "room", m_room, "request", "1", "punchline", "1");
            ConsoleHost.Settle();
            TapUntil("Look, stairs up to the lamp!");
            Assert.Contains("Let's climb to the lighthouse.", ConsoleHost.Screen());
            Click("Look, stairs up to the lamp!");
            Assert.Equal("1-5", (string)Partner("get-room-data", "id", m_room)["history"]);
        }

        private void Meet()
        {
            Connect();
            m_partner = m_server.Account(Name());
            Partner("find-random-partner", "name", "Bo", "player", "0");
            Start(1).FindPartner();
            ConsoleHost.Settle();
            m_room = AsynchronousNetwork.instance.roomID;
            Assert.Contains("Bo and Ann wait for the last boat.", ConsoleHost.Screen());
            TapUntil(HardCodedMessages.GetMessage("Other turn"), false);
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

        /// <summary>The room's history is still empty (sent as null): the offline game starts from the room's side and names, the bot playing first.</summary>
        [Fact]
        public void PartnerWhoQuitsBeforeAnyMoveLetsTheGameGoOnOffline()
        {
            Meet();
            Partner("delete-room", "id", m_room);
            ConsoleHost.Settle();
            Click("OK");

            GameData data;
            DataManager.LoadBinaryData(Save, out data);
            Assert.Equal("1 Bo Ann", string.Join(" ", data.player, data.additionalFields["Name1"], data.additionalFields["Name2"]));
            Assert.Equal(0, (int)m_server.Post("get-rooms-number", "token", AsynchronousNetwork.instance.token)["result"]);
            TapUntil("Let's climb to the lighthouse.", false);
        }

        /// <summary>O5 in the example's menu: the room picked in the list is the one closed.</summary>
        [Fact]
        public void TheMenuClosesTheRoomPickedInTheList()
        {
            Connect();
            string[] partners = { Name(), Name() };
            foreach (string partner in partners)
            {
                m_partner = m_server.Account(partner);
                Partner("find-random-partner", "name", "Bo", "player", "0");
                m_server.Post("find-random-partner", "token", AsynchronousNetwork.instance.token, "name", "Ann", "player", "1");
            }
            SceneManager.LoadScene("Menu");
            ConsoleHost.Settle();
            Click("Online");
            Click("Rooms");
            Click("List rooms");
            Click(partners[0]);
            Click("Close room");
            Click("List rooms");
            Assert.False(Has(partners[0]));
            Assert.True(Has(partners[1]));
        }
    }
}
