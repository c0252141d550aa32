/*
 * Exercises the project's network actions and client calls against a game server process shared by
 * the whole test class. Each action is a component built with Action<T> and executed by Run, which
 * pumps frames until its response or error arrives. Client methods that take an error-and-result
 * callback go through Call, which also asserts the expected error. List and Fill build the UI
 * lists that some actions read or fill. Started waits for the game scene to load again and gives
 * its room, so the tests can compare rooms between this device and the partner's raw posts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Helper.UI;
using Helper.Utilities;
using NorviVo.Network;
using NorviVo.Template.Classic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.StandIn;
using Xunit;
using static Tests.Online.Online;

namespace Tests.Online
{
    /// <summary>O1-O5 and O8 through the project's actions and client, against the stand-in game server.</summary>
    [Collection("Unity")]
    public class OnlineTests : IClassFixture<GameServerFixture>
    {
        private readonly GameServerFixture m_server;
        /// <summary>
        /// Counts each load of the OTC2 scene through the callback registered in the constructor;
        /// Started compares it against a snapshot.
        /// </summary>
        private int m_loads;

        private static AsynchronousNetwork Net => AsynchronousNetwork.instance;

        /// <summary>
        /// xUnit builds a new instance for each test, so Reset and the scene counter run before
        /// every test. The fixture's server and its accounts outlive them, which is why every
        /// account name comes from Name().
        /// </summary>
        public OnlineTests(GameServerFixture server)
        {
            m_server = server;
            Reset(server.url);
            PlayerLoop.RegisterScene("OTC2", () => m_loads++);
        }

        /// <summary>
        /// Gives null while the popup panel is hidden, so an assert can tell "no popup" apart from
        /// an empty text.
        /// </summary>
        private static string Shown() => Popup.instance.panel.activeSelf ? Popup.instance.text.text : null;

        private static T Action<T>() where T : NetworkAction
        {
            // The action sits on its own GameObject named after its type, with a DisplayError
            // beside it; O2 expects failed actions to put their error text in the popup.
            var action = new GameObject(typeof(T).Name).AddComponent<T>();
            action.gameObject.AddComponent<DisplayError>();
            return action;
        }

        /// <summary>Executes the action; gives its response, or its error.</summary>
        private static object Run(NetworkAction action)
        {
            // Both listeners store their argument in reply, so the result is the response on
            // success and the error otherwise. A successful action with a null response gives
            // null, as the signed-in VerifyConnection does in O2.
            bool done = false;
            object reply = null;
            action.onResponse.AddListener(r => { reply = r; done = true; });
            action.onError.AddListener(e => { reply = e; done = true; });
            action.Execute();
            Until(() => done);
            return reply;
        }

        /// <summary>Calls the client; gives the result once the error is checked.</summary>
        private static T Call<T>(Action<Action<string, object>> send, string error = null)
        {
            // A null or empty error string both count as success, so passing no error asserts
            // success. The cast to T happens only after Until has seen the callback run.
            bool done = false;
            object result = null;
            send((e, r) => { Assert.Equal(error, string.IsNullOrEmpty(e) ? null : e); result = r; done = true; });
            Until(() => done);
            return (T)result;
        }

        private static List List(Item template, params string[] values)
        {
            var list = new GameObject("List").AddComponent<List>();
            list.template = template ?? new GameObject("Item").AddComponent<Item>();
            // The template is switched off so that it is not itself shown as an item; each value
            // is added as both the item's value and its label.
            list.template.gameObject.SetActive(false);
            foreach (string value in values)
                list.Add(value, value);
            return list;
        }

        /// <summary>The list filled with the action's reply, items standing for a username; gives its labels.</summary>
        private static IEnumerable<string> Fill(List list, NetworkAction action)
        {
            // FillList reads the username field of each entry in the action's reply, so the labels
            // returned are usernames.
            var fill = list.gameObject.AddComponent<FillList>();
            fill.list = list;
            fill.value = "username";
            fill.Fill(Run(action));
            return list.GetComponentsInChildren<Item>().Select(i => i.value.label);
        }

        /// <summary>The game scene loaded again, online; gives the game's room.</summary>
        private string Started()
        {
            // Snapshot before waiting, so only a load after this call counts. The game must then
            // also be flagged online.
            int loads = m_loads;
            Until(() => m_loads > loads);
            Assert.Equal(true, PlayerSettings.instance.Get("Online"));
            return Net.roomID;
        }

        [Fact]
        public void O1_AccountIsCheckedAsTypedThenCreatedConnected()
        {
            string taken = Name(), me = Name();
            m_server.Account(taken);
            var username = Field("").gameObject.AddComponent<UsernameValidation>();
            var email = Field("").gameObject.AddComponent<EmailValidation>();
            var password = Field("").gameObject.AddComponent<InputValidation>();
            var confirm = Field("").gameObject.AddComponent<ConfirmPasswordValidation>();
            confirm.field = password.inputField;
            username.onNetworkError = email.onNetworkError = new UnityEvent();
            var checks = new InputValidation[] { username, email, password, confirm };
            // As the console types: the text, then the end of the edit.
            Action<InputValidation, string> type = (check, text) => check.inputField.onEndEdit.Invoke(check.inputField.text = text);

            type(username, taken);
            // The taken name is checked against the server, so the error shows up only after
            // frames have run.
            Until(() => username.error);
            var texts = new[] { me, me + "@example.com", "secret", "secrets" };
            for (int i = 0; i < 4; i++)
                type(checks[i], texts[i]);
            Until(() => !PlayerLoop.Busy);
            // With username, email and password all valid, only the confirmation "secrets"
            // mismatches "secret", giving false, false, false, true.
            Assert.Equal(new[] { false, false, false, true }, checks.Select(c => c.error));

            var create = Action<CreateAccount>();
            create.username = username.inputField;
            create.email = email.inputField;
            create.password = password.inputField;
            Assert.Equal("Added to database", Run(create));
            Assert.True(Net.connected);
            Assert.True((bool)m_server.Post("username-exists", "username", me)["result"]);
        }

        [Fact]
        public void O2_ActionsNeedASignInAndServerErrorsShowInThePopup()
        {
            string me = Name();
            m_server.Account(me);
            var verify = Action<VerifyConnection>();
            // Before any sign-in, VerifyConnection answers with the "Not connected" message, both
            // as its error and in the popup.
            Assert.Equal(HardCodedMessages.GetMessage("Not connected"), Run(verify));
            Assert.Equal(Shown(), HardCodedMessages.GetMessage("Not connected"));

            var signIn = Action<Authenticate>();
            signIn.login = Field(me);
            signIn.password = Field("wrong");
            Assert.Equal("Wrong login or password", Run(signIn));
            Assert.Equal(HardCodedMessages.GetMessage("Wrong login or password"), Shown());
            signIn.password.text = "secret";
            Assert.Equal("You are connected", Run(signIn));
            // Once signed in, VerifyConnection succeeds with a null response.
            Assert.Null(Run(verify));
        }

        [Fact]
        public void O3_FriendsAreSearchedAddedConfirmedAndRemoved()
        {
            string me = Connect(), bob = Name(), carol = Name();
            m_server.Account(bob);
            // Carol's token comes from her new account, and she sends a friend request to me
            // before the searches.
            m_server.Post("add-friend", "token", m_server.Account(carol), "username", me);
            var search = Action<SearchFriend>();
            search.inputField = Field(bob);
            search.onFound = new UnityEvent();
            search.onNotFound = new UnityEvent();
            bool found = false;
            search.onFound.AddListener(() => found = true);
            Run(search);
            Assert.True(found);
            var add = Action<AddFriend>();
            add.friendToAdd = search.inputField;
            Run(add);
            Assert.Equal(HardCodedMessages.GetMessage("Added friend"), Shown());

            Assert.Equal("true", Call<Dictionary<string, string>>(c => Net.HasFriendshipRequests(c))["result"]);
            // As the menu lists them: the requests (carol's, the chosen one, then the one sent), then
            // the friends, each item with its remove action.
            var confirm = Action<ConfirmFriendship>();
            confirm.list = List(null);
            // The waiting list holds carol's incoming request and then the request sent to bob.
            Assert.Equal(new[] { carol, bob }, Fill(confirm.list, Action<GetWaitingFriends>()));
            Run(confirm);
            var template = new GameObject("Friend").AddComponent<Item>();
            template.gameObject.AddComponent<RemoveFriend>().friend = template;
            var friends = List(template);
            // After the confirm, only carol is a confirmed friend. Bob stays waiting, with sender
            // set because this device sent the request.
            Assert.Equal(new[] { carol }, Fill(friends, Action<GetConfirmedFriends>()));
            var waiting = Call<WaitingFriends>(c => Net.GetWaitingFriends(c)).friends.Single();
            Assert.True(waiting.username == bob && waiting.sender);
            Run(friends.GetComponentInChildren<RemoveFriend>());
            // Removing the listed friend drops carol, so the client's friends list ends with bob
            // alone.
            Assert.Equal(new[] { bob }, Call<Friends>(c => Net.GetFriends(c)).friends.Select(f => f.username));
        }

        [Fact]
        public void O4_InvitationsAreAnsweredAcceptedOrWithdrawn()
        {
            string me = Connect(), bob = Name(), bobToken = m_server.Account(bob);
            m_server.Post("add-friend", "token", bobToken, "username", me);
            // Bob asks and this device confirms, so the invitations below are between friends.
            Call<object>(c => Net.ConfirmFriendship(bob, c));
            // Bob invites me as Bo on side 0; gives the invitation's id.
            Func<string> invitation = () => (string)m_server.Post("invite-friend", "token", bobToken, "username", me, "name", "Bo", "player", "0")["id"];
            Func<InviteFriend> invite = () =>
            {
                var action = Action<InviteFriend>();
                action.friend = Field(bob);
                action.officerName = Field("Ann");
                return action;
            };

            // The inviter's checked invitation: once accepted, its room is the game's.
            var sending = invite();
            sending.onResponse.AddListener(Start(1).WaitForAnswer);
            Run(sending);
            var sent = m_server.Post("get-recipient-invitations", "token", bobToken)["invitations"].Single();
            Assert.Equal("Ann 1", sent["name"] + " " + sent["player"]);
            // Bob accepting the invitation creates a room, and that room is the one the game
            // started in, through WaitForAnswer.
            Assert.Equal((string)m_server.Post("accept-invitation", "token", bobToken, "id", (string)sent["id"], "name", "Bo")["id"], Started());

            // The invitee accepts one of the received invitations under a name.
            string id = invitation();
            var template = new GameObject("Invitation").AddComponent<Item>();
            template.gameObject.AddComponent<AcceptInvitation>().officerName = Field("Ann");
            var list = List(template);
            list.gameObject.AddComponent<FillList>().list = list;
            list.GetComponent<FillList>().Fill(Run(Action<GetRecipientInvitations>()));
            var accept = list.GetComponentInChildren<AcceptInvitation>();
            Assert.Equal(id, accept.id);
            accept.onResponse.AddListener(Start(0).Play);
            // The accepted invitation's response holds the room id, which must match the one the
            // game loaded through Play.
            string room = ((Dictionary<string, string>)Run(accept))["id"];
            Assert.Equal(room, Started());
            Assert.Equal("Ann", (string)m_server.Post("get-room-data", "token", bobToken, "id", room)["name2"]);

            // A sent invitation is cancelled, a received one declined.
            var cancel = Action<CancelInvitation>();
            // The cancel action takes its invitation from the JSON of a fresh invite's response.
            cancel.SetFromJson(Run(invite()));
            Run(cancel);
            var decline = Action<DeleteInvitation>();
            // The decline list holds only a new invitation id from bob, so the declined invitation
            // is that one; afterwards none are left.
            decline.list = List(null, invitation());
            Run(decline);
            Assert.Empty(Call<Invitations>(c => Net.GetInvitations(c)).invitations);
        }

        [Fact]
        public void O5_RandomPartnerRoomsCountedListedAndClosed()
        {
            Connect();
            string bobToken = m_server.Account(Name());
            Func<string, string> seek = key => (string)m_server.Post("find-random-partner", "token", bobToken, "name", "Bo", "player", "0")[key];
            // Bo seeks first and is told to wait.
            Assert.Equal("Waiting for partner", seek("message"));
            Start(1).FindPartner();
            string room = Started();
            // Bo's second seek gives the id of the room this device joined, so both ended in one
            // room.
            Assert.Equal(room, seek("id"));

            Assert.Equal("1", Call<Dictionary<string, string>>(c => Net.GetRoomsNumber(c))["result"]);
            var listed = ((Rooms)Run(Action<GetRooms>())).rooms.Single();
            Assert.Equal(room + " 1 Bo Ann", string.Join(" ", listed.id, listed.player, listed.name1, listed.name2));
            Run(Action<CloseSelectedRoom>());
            Assert.Equal("0", Call<Dictionary<string, string>>(c => Net.GetRoomsNumber(c))["result"]);
            Assert.True((bool)m_server.Post("get-room-data", "token", bobToken, "id", room)["closed"]);
        }

        [Fact]
        public void RoomIsLoadedAndAFailedSaveIsReportedOnceAfterItsRetries()
        {
            Connect();
            string bobToken = m_server.Account(Name());
            m_server.Post("find-random-partner", "token", bobToken, "name", "Bo", "player", "0");
            Start(1).FindPartner();
            string room = Started();
            var data = new OnlineDataManager();
            bool loaded = false;
            data.Load(d => loaded = true);
            Until(() => loaded);
            // The loaded room puts this device as player 1, with Bo and Ann as the names and an
            // empty path, since no move was made yet.
            Assert.Equal("1 Bo Ann 0", string.Join(" ", data.data.player, data.data.additionalFields["Name1"], data.data.additionalFields["Name2"], data.GetPath().Length));

            // Two saves in a row each go to the room.
            var errors = new List<string>();
            data.Save(3, errors.Add);
            Until(() => errors.Count == 1);
            data.Save(5, errors.Add);
            Until(() => errors.Count == 2);
            // A null error for each save means both succeeded, and the room's history joins them
            // as "3-5".
            Assert.Equal(new string[] { null, null }, errors);
            Assert.Equal("3-5", (string)m_server.Post("get-room-data", "token", bobToken, "id", room)["history"]);

            m_server.Post("delete-room", "token", bobToken, "id", room);
            errors.Clear();
            Func<int> updates = () => { lock (m_server.log) return m_server.log.Count(line => line.StartsWith("POST /update-room")); };
            // The server logs one line per request, so counting update-room posts from this point
            // isolates the save made after the room was deleted.
            int before = updates();
            data.Save(3, errors.Add);
            Until(() => errors.Count > 0);
            // Extra frames give any second error a chance to appear; the list must still hold one
            // entry.
            for (int i = 0; i < 100; i++)
                PlayerLoop.Frame();
            Assert.Equal(new[] { "Room closed" }, errors);
            // The one failed save reaches the server as five update-room posts.
            Until(() => updates() - before == 5);
        }

        [Fact]
        public void O8_DevicesAccountInfoAndMatches()
        {
            string me = Connect(), bob = me + "b";
            m_server.Account(bob);
            Call<object>(c => Net.AssociateDevice("phone", c));
            var info = Call<Dictionary<string, string>>(c => Net.GetInfo(c));
            Assert.Equal(me + " 1", info["username"] + " " + info["devices"]);
            // Bob's name is me's name plus a letter, and GetMatches on me's name gives bob alone.
            Assert.Equal(new[] { bob }, Call<ConfirmedFriends>(c => Net.GetMatches(me, c)).usernames);
            Call<object>(c => Net.DissociateDevice("phone", c));
        }
    }
}
