/*
 * Wraps a game server's HTTP API in one persistent MonoBehaviour: each public method posts a form
 * to m_server plus an endpoint name through the HTTPRequest coroutine, then hands the parsed reply
 * to a callback whose first argument is an error string. Flat replies are parsed by the
 * FromJsonToDictionary regex, and list replies by JsonUtility into the NetworkData subclasses.
 * Create or Authenticate must succeed first, because they store the token that the other calls
 * send. Room calls share m_roomID, and GetRoomData, UpdateRoom and CheckRoomUpdate keep
 * m_requestID and m_datetime in step with the server.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using NorviVo.Engine;

namespace NorviVo.Network
{
    /// <summary>
    /// Requests run as coroutines on this component, so destroying or deactivating its GameObject
    /// stops pending ones, and their callbacks never fire.
    /// </summary>
    public class AsynchronousNetwork : MonoBehaviour
    {
        /// <summary>
        /// Set by the first Awake to run; the instance getter creates the object on demand if none
        /// exists yet.
        /// </summary>
        private static AsynchronousNetwork s_instance;

        /// <summary>
        /// Set true by a successful Create or Authenticate; nothing in this class sets it back to
        /// false.
        /// </summary>
        private bool m_connected;
        public bool connected => m_connected;

        /// <summary>
        /// Session token from Create or Authenticate, sent as the token field by every other
        /// endpoint call; it stays null until one of them succeeds.
        /// </summary>
        private string m_token;
        public string token => m_token;

        private string m_roomID;
        /// <summary>
        /// Room id sent by GetRoomData, UpdateRoom and CheckRoomUpdate; AcceptInvitation and
        /// FindRandomPartner also overwrite it from server replies.
        /// </summary>
        public string roomID
        {
            set { m_roomID = value; }
            get { return m_roomID; }
        }

        /// <summary>
        /// Only a default, because Awake replaces it from the engine settings. Endpoint names are
        /// appended directly, so the value needs a trailing slash.
        /// </summary>
        private string m_server = "http://localhost:8080/";
        /// <summary>
        /// Request number sent by UpdateRoom. Every room reply sets it to the server's number plus
        /// one: a reply with request 4 makes the next UpdateRoom send 5. It is 0 before any room
        /// reply.
        /// </summary>
        private int m_requestID;
        /// <summary>
        /// Server timestamp from the last room reply, sent by CheckRoomUpdate; it is null until one
        /// of the three room calls succeeds.
        /// </summary>
        private string m_datetime;

        /// <summary>
        /// Matches one flat pair: a quoted key, a colon, an optional space and optional quote, then
        /// a run of letters, digits, spaces, dots, underscores, hyphens and colons, and an optional
        /// closing quote. A value stops at the first character outside that set, so such values
        /// come out cut short. Objects and arrays are never matched whole, only the flat pairs
        /// inside them.
        /// </summary>
        private string m_pattern = "\"[a-zA-z0-9]+\": ?\"?[:_" + Regex.Escape(".") + "a-zA-Z0-9 -]+\"?";

        public static AsynchronousNetwork instance
        {
            get
            {
                // AddComponent runs Awake at once, and Awake already stores the new component in
                // s_instance, so this assignment stores the same object.
                if (s_instance == null)
                    s_instance = new GameObject("Network").AddComponent<AsynchronousNetwork>();

                return s_instance;
            }
        }

        private void Awake()
        {
            // Only the first instance survives scene loads. Later ones are destroyed immediately
            // and return before reading settings, so they never change m_server.
            if (s_instance == null)
            {
                s_instance = this;
                DontDestroyOnLoad(gameObject);
            }
            else
            {
                DestroyImmediate(gameObject);
                return;
            }

            // Every endpoint URL is built from this value. The cast throws if the settings entry
            // holds a non-string object.
            m_server = (string)EngineSettings.instance.fields["Server"];
        }

        /// <summary>
        /// The callback gets (error, exists). On a transport error or a server "error" key it gets
        /// false together with the message. For example, the reply {"result": true} parses to
        /// result = "true" and gives (null, true).
        /// </summary>
        public void IsEmailExists(string email, Action<string, bool> callback)
        {
            string url = m_server + "email-exists";

            WWWForm form = new WWWForm();
            form.AddField("email", email);

            StartCoroutine(HTTPRequest(url, form, (error, response) =>
            {
                if (!string.IsNullOrEmpty(error))
                {
                    callback?.Invoke(error, false);
                    return;
                }

                Dictionary<string, string> json = FromJsonToDictionary(response);

                if (json.ContainsKey("error"))
                {
                    callback?.Invoke(json["error"], false);
                    return;
                }

                // If "result" is missing or is not "true" or "false", this line throws, and the
                // callback is never invoked.
                bool exists = bool.Parse(json["result"]);

                callback?.Invoke(null, exists);
            }));
        }

        /// <summary>
        /// Same flow as IsEmailExists, but it sends the username field to the username-exists
        /// endpoint.
        /// </summary>
        public void IsUsernameExists(string username, Action<string, bool> callback)
        {
            string url = m_server + "username-exists";

            WWWForm form = new WWWForm();
            form.AddField("username", username);

            StartCoroutine(HTTPRequest(url, form, (error, response) =>
            {
                if (!string.IsNullOrEmpty(error))
                {
                    callback?.Invoke(error, false);
                    return;
                }

                Dictionary<string, string> json = FromJsonToDictionary(response);

                if (json.ContainsKey("error"))
                {
                    callback?.Invoke(json["error"], false);
                    return;
                }

                bool exists = bool.Parse(json["result"]);

                callback?.Invoke(null, exists);
            }));
        }

        /// <summary>
        /// On success it stores the returned token and marks the session connected, then passes a
        /// fixed message. On either kind of error the second argument is string.Empty.
        /// </summary>
        public void Create(string username, string email, string password, Action<string, string> callback)
        {
            string url = m_server + "create";

            WWWForm form = new WWWForm();
            form.AddField("username", username);
            form.AddField("email", email);
            form.AddField("password", password);

            StartCoroutine(HTTPRequest(url, form, (error, response) =>
            {
                if (!string.IsNullOrEmpty(error))
                {
                    callback?.Invoke(error, string.Empty);
                    return;
                }

                Dictionary<string, string> json = FromJsonToDictionary(response);

                if (json.ContainsKey("error"))
                {
                    callback?.Invoke(json["error"], string.Empty);
                    return;
                }

                // If the reply has no token key, this throws before m_connected is set, so the
                // session stays disconnected and the callback is not called.
                m_token = json["token"];
                m_connected = true;

                callback?.Invoke(null, "Added to database");
            }));
        }

        /// <summary>
        /// Same flow as Create, but it sends only login and password. A reply with a token both
        /// connects the session and replaces any earlier token.
        /// </summary>
        public void Authenticate(string login, string password, Action<string, string> callback)
        {
            string url = m_server + "authenticate";

            WWWForm form = new WWWForm();
            form.AddField("login", login);
            form.AddField("password", password);

            StartCoroutine(HTTPRequest(url, form, (error, response) =>
            {
                if (!string.IsNullOrEmpty(error))
                {
                    callback?.Invoke(error, string.Empty);
                    return;
                }

                Dictionary<string, string> json = FromJsonToDictionary(response);

                if (json.ContainsKey("error"))
                {
                    callback?.Invoke(json["error"], string.Empty);
                    return;
                }

                m_token = json["token"];
                m_connected = true;

                callback?.Invoke(null, "You are connected");
            }));
        }

        /// <summary>
        /// The payload is the parsed reply dictionary on success and also on a server error. It is
        /// null only when the transport itself fails.
        /// </summary>
        public void AssociateDevice(string deviceID, Action<string, object> callback)
        {
            string url = m_server + "associate-device";

            WWWForm form = new WWWForm();
            form.AddField("token", m_token);
            form.AddField("device_id", deviceID);

            StartCoroutine(HTTPRequest(url, form, (error, response) =>
            {
                if (!string.IsNullOrEmpty(error))
                {
                    callback?.Invoke(error, null);
                    return;
                }

                Dictionary<string, string> json = FromJsonToDictionary(response);

                if (json.ContainsKey("error"))
                {
                    callback?.Invoke(json["error"], json);
                    return;
                }

                callback?.Invoke(null, json);
            }));
        }

        /// <summary>
        /// Same shape as AssociateDevice, aimed at the dissociate-device endpoint.
        /// </summary>
        public void DissociateDevice(string deviceID, Action<string, object> callback)
        {
            string url = m_server + "dissociate-device";

            WWWForm form = new WWWForm();
            form.AddField("token", m_token);
            form.AddField("device_id", deviceID);

            StartCoroutine(HTTPRequest(url, form, (error, response) =>
            {
                if (!string.IsNullOrEmpty(error))
                {
                    callback?.Invoke(error, null);
                    return;
                }

                Dictionary<string, string> json = FromJsonToDictionary(response);

                if (json.ContainsKey("error"))
                {
                    callback?.Invoke(json["error"], json);
                    return;
                }

                callback?.Invoke(null, json);
            }));
        }

        /// <summary>
        /// Returns the whole flat reply dictionary; callers look up the keys they need.
        /// </summary>
        public void GetInfo(Action<string, object> callback)
        {
            string url = m_server + "get-info";

            WWWForm form = new WWWForm();
            form.AddField("token", m_token);

            StartCoroutine(HTTPRequest(url, form, (error, response) =>
            {
                if (!string.IsNullOrEmpty(error))
                {
                    callback?.Invoke(error, null);
                    return;
                }

                Dictionary<string, string> json = FromJsonToDictionary(response);

                if (json.ContainsKey("error"))
                {
                    callback?.Invoke(json["error"], json);
                    return;
                }

                callback?.Invoke(null, json);
            }));
        }

        /// <summary>
        /// The reply is parsed with JsonUtility into ConfirmedFriends, so results are read through
        /// its usernames array. data.error is passed along with data in every case, so callers must
        /// test the error themselves.
        /// </summary>
        public void GetMatches(string pattern, Action<string, object> callback)
        {
            string url = m_server + "get-matches";

            WWWForm form = new WWWForm();
            form.AddField("token", m_token);
            form.AddField("pattern", pattern);

            StartCoroutine(HTTPRequest(url, form, (error, response) =>
            {
                if (!string.IsNullOrEmpty(error))
                {
                    callback?.Invoke(error, null);
                    return;
                }

                ConfirmedFriends data = JsonUtility.FromJson<ConfirmedFriends>(response);

                callback?.Invoke(data.error, data);
            }));
        }

        /// <summary>
        /// On success the payload is a boxed bool parsed from "result". A server error gives a null
        /// payload, not the dictionary.
        /// </summary>
        public void SearchFriend(string term, Action<string, object> callback)
        {
            string url = m_server + "search-friend";

            WWWForm form = new WWWForm();
            form.AddField("token", m_token);
            form.AddField("term", term);

            StartCoroutine(HTTPRequest(url, form, (error, response) =>
            {
                if (!string.IsNullOrEmpty(error))
                {
                    callback?.Invoke(error, null);
                    return;
                }

                Dictionary<string, string> json = FromJsonToDictionary(response);

                if (json.ContainsKey("error"))
                {
                    callback?.Invoke(json["error"], null);
                    return;
                }

                // error has passed the check above, so it is null or empty here, and success may
                // report an empty string rather than null.
                callback?.Invoke(error, bool.Parse(json["result"]));
            }));
        }

        /// <summary>
        /// Parsed with JsonUtility into Friends. As in GetMatches, data arrives together with
        /// data.error whether or not the error is set.
        /// </summary>
        public void GetFriends(Action<string, object> callback)
        {
            string url = m_server + "get-friends";

            WWWForm form = new WWWForm();
            form.AddField("token", m_token);

            StartCoroutine(HTTPRequest(url, form, (error, response) =>
            {
                if (!string.IsNullOrEmpty(error))
                {
                    callback?.Invoke(error, null);
                    return;
                }

                Friends data = JsonUtility.FromJson<Friends>(response);

                callback?.Invoke(data.error, data);
            }));
        }

        /// <summary>
        /// Same dictionary shape as AssociateDevice: the payload is the reply dictionary on success
        /// and on a server error.
        /// </summary>
        public void AddFriend(string username, Action<string, object> callback)
        {
            string url = m_server + "add-friend";

            WWWForm form = new WWWForm();
            form.AddField("token", m_token);
            form.AddField("username", username);

            StartCoroutine(HTTPRequest(url, form, (error, response) =>
            {
                if (!string.IsNullOrEmpty(error))
                {
                    callback?.Invoke(error, null);
                    return;
                }

                Dictionary<string, string> json = FromJsonToDictionary(response);

                if (json.ContainsKey("error"))
                {
                    callback?.Invoke(json["error"], json);
                    return;
                }

                callback?.Invoke(null, json);
            }));
        }

        /// <summary>
        /// Same flow as AddFriend, with the username sent to confirm-friendship.
        /// </summary>
        public void ConfirmFriendship(string username, Action<string, object> callback)
        {
            string url = m_server + "confirm-friendship";

            WWWForm form = new WWWForm();
            form.AddField("token", m_token);
            form.AddField("username", username);

            StartCoroutine(HTTPRequest(url, form, (error, response) =>
            {
                if (!string.IsNullOrEmpty(error))
                {
                    callback?.Invoke(error, null);
                    return;
                }

                Dictionary<string, string> json = FromJsonToDictionary(response);

                if (json.ContainsKey("error"))
                {
                    callback?.Invoke(json["error"], json);
                    return;
                }

                callback?.Invoke(null, json);
            }));
        }

        /// <summary>
        /// Same flow as AddFriend, with the username sent to delete-friend.
        /// </summary>
        public void DeleteFriend(string username, Action<string, object> callback)
        {
            string url = m_server + "delete-friend";

            WWWForm form = new WWWForm();
            form.AddField("token", m_token);
            form.AddField("username", username);

            StartCoroutine(HTTPRequest(url, form, (error, response) =>
            {
                if (!string.IsNullOrEmpty(error))
                {
                    callback?.Invoke(error, null);
                    return;
                }

                Dictionary<string, string> json = FromJsonToDictionary(response);

                if (json.ContainsKey("error"))
                {
                    callback?.Invoke(json["error"], json);
                    return;
                }

                callback?.Invoke(null, json);
            }));
        }

        /// <summary>
        /// Passes the flat reply dictionary, or the dictionary together with its error message.
        /// </summary>
        public void HasFriendshipRequests(Action<string, object> callback)
        {
            string url = m_server + "has-friendship-requests";

            WWWForm form = new WWWForm();
            form.AddField("token", m_token);

            StartCoroutine(HTTPRequest(url, form, (error, response) =>
            {
                if (!string.IsNullOrEmpty(error))
                {
                    callback?.Invoke(error, null);
                    return;
                }

                Dictionary<string, string> json = FromJsonToDictionary(response);

                if (json.ContainsKey("error"))
                {
                    callback?.Invoke(json["error"], json);
                    return;
                }

                callback?.Invoke(null, json);
            }));
        }

        /// <summary>
        /// Unlike GetMatches, this checks data.error itself and passes a null payload when the
        /// error is set.
        /// </summary>
        public void GetConfirmedFriends(Action<string, object> callback)
        {
            string url = m_server + "get-confirmed-friends";

            WWWForm form = new WWWForm();
            form.AddField("token", m_token);

            StartCoroutine(HTTPRequest(url, form, (error, response) =>
            {
                if (!string.IsNullOrEmpty(error))
                {
                    callback?.Invoke(error, null);
                    return;
                }

                ConfirmedFriends data = JsonUtility.FromJson<ConfirmedFriends>(response);

                if (!string.IsNullOrEmpty(data.error))
                {
                    callback?.Invoke(data.error, null);
                    return;
                }

                callback?.Invoke(null, data);
            }));
        }

        /// <summary>
        /// Parsed into WaitingFriends; the error is passed alongside data, unchecked.
        /// </summary>
        public void GetWaitingFriends(Action<string, object> callback)
        {
            string url = m_server + "get-waiting-friends";

            WWWForm form = new WWWForm();
            form.AddField("token", m_token);

            StartCoroutine(HTTPRequest(url, form, (error, response) =>
            {
                if (!string.IsNullOrEmpty(error))
                {
                    callback?.Invoke(error, null);
                    return;
                }

                WaitingFriends data = JsonUtility.FromJson<WaitingFriends>(response);

                callback?.Invoke(data.error, data);
            }));
        }

        /// <summary>
        /// player is sent as an integer form field. The callback is typed to the reply dictionary,
        /// which is null only on a transport error.
        /// </summary>
        public void InviteFriend(string username, string name, int player, Action<string, Dictionary<string, string>> callback)
        {
            string url = m_server + "invite-friend";

            WWWForm form = new WWWForm();
            form.AddField("token", m_token);
            form.AddField("username", username);
            form.AddField("name", name);
            form.AddField("player", player);

            StartCoroutine(HTTPRequest(url, form, (error, response) =>
            {
                if (!string.IsNullOrEmpty(error))
                {
                    callback?.Invoke(error, null);
                    return;
                }

                Dictionary<string, string> json = FromJsonToDictionary(response);

                if (json.ContainsKey("error"))
                {
                    callback?.Invoke(json["error"], json);
                    return;
                }

                callback?.Invoke(null, json);
            }));
        }

        /// <summary>
        /// Unlike AddFriend, a server error here gives a null payload.
        /// </summary>
        public void HasInvitations(Action<string, object> callback)
        {
            string url = m_server + "has-invitations";

            WWWForm form = new WWWForm();
            form.AddField("token", m_token);

            StartCoroutine(HTTPRequest(url, form, (error, response) =>
            {
                if (!string.IsNullOrEmpty(error))
                {
                    callback?.Invoke(error, null);
                    return;
                }

                Dictionary<string, string> json = FromJsonToDictionary(response);

                if (json.ContainsKey("error"))
                {
                    callback?.Invoke(json["error"], null);
                    return;
                }

                callback?.Invoke(null, json);
            }));
        }

        /// <summary>
        /// This method and the two after it all parse Invitations and differ only in the endpoint
        /// they call.
        /// </summary>
        public void GetInvitations(Action<string, object> callback)
        {
            string url = m_server + "get-invitations";

            WWWForm form = new WWWForm();
            form.AddField("token", m_token);

            StartCoroutine(HTTPRequest(url, form, (error, response) =>
            {
                if (!string.IsNullOrEmpty(error))
                {
                    callback?.Invoke(error, null);
                    return;
                }

                Invitations data = JsonUtility.FromJson<Invitations>(response);

                callback?.Invoke(data.error, data);
            }));
        }

        public void GetRecipientInvitations(Action<string, object> callback)
        {
            string url = m_server + "get-recipient-invitations";

            WWWForm form = new WWWForm();
            form.AddField("token", m_token);

            StartCoroutine(HTTPRequest(url, form, (error, response) =>
            {
                if (!string.IsNullOrEmpty(error))
                {
                    callback?.Invoke(error, null);
                    return;
                }

                Invitations data = JsonUtility.FromJson<Invitations>(response);

                callback?.Invoke(data.error, data);
            }));
        }

        public void GetSenderInvitations(Action<string, object> callback)
        {
            string url = m_server + "get-sender-invitations";

            WWWForm form = new WWWForm();
            form.AddField("token", m_token);

            StartCoroutine(HTTPRequest(url, form, (error, response) =>
            {
                if (!string.IsNullOrEmpty(error))
                {
                    callback?.Invoke(error, null);
                    return;
                }

                Invitations data = JsonUtility.FromJson<Invitations>(response);

                callback?.Invoke(data.error, data);
            }));
        }

        /// <summary>
        /// Sends the invitation id and passes back the reply dictionary, as AddFriend does.
        /// </summary>
        public void CheckInvitation(string id, Action<string, object> callback)
        {
            string url = m_server + "check-invitation";

            WWWForm form = new WWWForm();
            form.AddField("token", m_token);
            form.AddField("id", id);

            StartCoroutine(HTTPRequest(url, form, (error, response) =>
            {
                if (!string.IsNullOrEmpty(error))
                {
                    callback?.Invoke(error, null);
                    return;
                }

                Dictionary<string, string> json = FromJsonToDictionary(response);

                if (json.ContainsKey("error"))
                {
                    callback?.Invoke(json["error"], json);
                    return;
                }

                callback?.Invoke(null, json);
            }));
        }

        /// <summary>
        /// Same flow as CheckInvitation, at the delete-invitation endpoint.
        /// </summary>
        public void DeleteInvitation(string id, Action<string, object> callback)
        {
            string url = m_server + "delete-invitation";

            WWWForm form = new WWWForm();
            form.AddField("token", m_token);
            form.AddField("id", id);

            StartCoroutine(HTTPRequest(url, form, (error, response) =>
            {
                if (!string.IsNullOrEmpty(error))
                {
                    callback?.Invoke(error, null);
                    return;
                }

                Dictionary<string, string> json = FromJsonToDictionary(response);

                if (json.ContainsKey("error"))
                {
                    callback?.Invoke(json["error"], json);
                    return;
                }

                callback?.Invoke(null, json);
            }));
        }

        /// <summary>
        /// On success the reply's id becomes m_roomID, so the room calls that follow target the
        /// room just joined.
        /// </summary>
        public void AcceptInvitation(string id, string name, Action<string, Dictionary<string, string>> callback)
        {
            string url = m_server + "accept-invitation";

            WWWForm form = new WWWForm();
            form.AddField("token", m_token);
            form.AddField("id", id);
            form.AddField("name", name);

            StartCoroutine(HTTPRequest(url, form, (error, response) =>
            {
                if (!string.IsNullOrEmpty(error))
                {
                    callback?.Invoke(error, null);
                    return;
                }

                Dictionary<string, string> json = FromJsonToDictionary(response);

                if (json.ContainsKey("error"))
                {
                    callback?.Invoke(json["error"], json);
                    return;
                }

                // If "id" is missing, this throws, and the callback never runs.
                m_roomID = json["id"];

                callback?.Invoke(null, json);
            }));
        }

        /// <summary>
        /// Returns the flat reply dictionary; the count is read from it by key.
        /// </summary>
        public void GetRoomsNumber(Action<string, object> callback)
        {
            string url = m_server + "get-rooms-number";

            WWWForm form = new WWWForm();
            form.AddField("token", m_token);

            StartCoroutine(HTTPRequest(url, form, (error, response) =>
            {
                if (!string.IsNullOrEmpty(error))
                {
                    callback?.Invoke(error, null);
                    return;
                }

                Dictionary<string, string> json = FromJsonToDictionary(response);

                if (json.ContainsKey("error"))
                {
                    callback?.Invoke(json["error"], json);
                    return;
                }

                callback?.Invoke(null, json);
            }));
        }

        /// <summary>
        /// Like GetConfirmedFriends, this checks data.error and passes a null payload when it is
        /// set.
        /// </summary>
        public void GetRooms(Action<string, object> callback)
        {
            string url = m_server + "get-rooms";

            WWWForm form = new WWWForm();
            form.AddField("token", m_token);

            StartCoroutine(HTTPRequest(url, form, (error, response) =>
            {
                if (!string.IsNullOrEmpty(error))
                {
                    callback?.Invoke(error, null);
                    return;
                }

                Rooms data = JsonUtility.FromJson<Rooms>(response);

                if (!string.IsNullOrEmpty(data.error))
                {
                    callback?.Invoke(data.error, null);
                    return;
                }

                callback?.Invoke(null, data);
            }));
        }

        /// <summary>
        /// The payload is null on every path. m_roomID is left unchanged even when it equals the
        /// deleted id.
        /// </summary>
        public void DeleteRoom(string id, Action<string, object> callback)
        {
            string url = m_server + "delete-room";

            WWWForm form = new WWWForm();
            form.AddField("token", m_token);
            form.AddField("id", id);

            StartCoroutine(HTTPRequest(url, form, (error, response) =>
            {
                if (!string.IsNullOrEmpty(error))
                {
                    callback?.Invoke(error, null);
                    return;
                }

                Dictionary<string, string> json = FromJsonToDictionary(response);

                if (json.ContainsKey("error"))
                {
                    callback?.Invoke(json["error"], null);
                    return;
                }

                callback?.Invoke(null, null);
            }));
        }

        /// <summary>
        /// m_roomID changes only when the reply carries an id, so a successful reply without one
        /// keeps the previous room.
        /// </summary>
        public void FindRandomPartner(string name, int player, Action<string, Dictionary<string, string>> callback)
        {
            string url = m_server + "find-random-partner";

            WWWForm form = new WWWForm();
            form.AddField("token", m_token);
            form.AddField("name", name);
            form.AddField("player", player);

            StartCoroutine(HTTPRequest(url, form, (error, response) =>
            {
                if (!string.IsNullOrEmpty(error))
                {
                    callback?.Invoke(error, null);
                    return;
                }

                Dictionary<string, string> json = FromJsonToDictionary(response);

                if (json.ContainsKey("error"))
                {
                    callback?.Invoke(json["error"], null);
                    return;
                }

                if (json.ContainsKey("id"))
                    m_roomID = json["id"];

                callback?.Invoke(null, json);
            }));
        }

        /// <summary>
        /// Sends the room id under the key "id", while UpdateRoom and CheckRoomUpdate send it as
        /// "room". It uses CreateForm so that building the form leaves UnityEngine.Random's state
        /// as it was.
        /// </summary>
        public void GetRoomData(Action<string, Dictionary<string, string>> callback)
        {
            string url = m_server + "get-room-data";

            WWWForm form = CreateForm();
            form.AddField("token", m_token);
            form.AddField("id", m_roomID);

            StartCoroutine(HTTPRequest(url, form, (error, response) =>
            {
                if (!string.IsNullOrEmpty(error))
                {
                    callback?.Invoke(error, null);
                    return;
                }

                Dictionary<string, string> json = FromJsonToDictionary(response);

                if (json.ContainsKey("error"))
                {
                    callback?.Invoke(json["error"], null);
                    return;
                }

                // "request" and "datetime" must both be present, or this throws and the callback
                // is skipped. A reply with request "7" makes the next UpdateRoom send 8.
                m_requestID = int.Parse(json["request"]) + 1;
                m_datetime = json["datetime"];

                callback?.Invoke(null, json);
            }));
        }

        /// <summary>
        /// Sends the punchline index with the current request number, and the callback receives
        /// only an error string. Before any room reply, the number sent is 0.
        /// </summary>
        public void UpdateRoom(int index, Action<string> callback)
        {
            string url = m_server + "update-room";

            WWWForm form = CreateForm();
            form.AddField("token", m_token);
            form.AddField("room", m_roomID);
            form.AddField("request", m_requestID);
            form.AddField("punchline", index);

            StartCoroutine(HTTPRequest(url, form, (error, response) =>
            {
                if (!string.IsNullOrEmpty(error))
                {
                    callback?.Invoke(error);
                    return;
                }

                Dictionary<string, string> json = FromJsonToDictionary(response);

                if (json.ContainsKey("error"))
                {
                    callback?.Invoke(json["error"]);
                    return;
                }

                // The next request is the server's number plus one, as in GetRoomData.
                m_requestID = int.Parse(json["request"]) + 1;
                m_datetime = json["datetime"];

                callback?.Invoke(null);
            }));
        }

        /// <summary>
        /// Polls for changes since m_datetime and adopts the server's request number plus one and its timestamp.
        /// </summary>
        public void CheckRoomUpdate(Action<string, Dictionary<string, string>> callback)
        {
            string url = m_server + "check-room-update";

            WWWForm form = CreateForm();
            form.AddField("token", m_token);
            form.AddField("room", m_roomID);
            // This is null until one of the room calls has stored a server timestamp.
            form.AddField("datetime", m_datetime);

            StartCoroutine(HTTPRequest(url, form, (error, response) =>
            {
                if (!string.IsNullOrEmpty(error))
                {
                    callback?.Invoke(error, null);
                    return;
                }

                Dictionary<string, string> json = FromJsonToDictionary(response);

                if (json.ContainsKey("error"))
                {
                    callback?.Invoke(json["error"], null);
                    return;
                }

                // A successful reply must carry "request" and "datetime", or this throws and the
                // callback never runs.
                m_requestID = int.Parse(json["request"]) + 1;
                m_datetime = json["datetime"];

                callback?.Invoke(null, json);
            }));
        }

        /// <summary>
        /// Issues a GET, because no form is given, and yields until the download finishes.
        /// </summary>
        IEnumerator HTTPRequest(string url, Action<string, string> callback)
        {
            WWW www = new WWW(url);

            yield return www;

            callback(www.error, www.text);
            www.Dispose();
        }

        /// <summary>
        /// Posts the form and yields until the reply arrives; every public endpoint method goes
        /// through this overload.
        /// </summary>
        IEnumerator HTTPRequest(string url, WWWForm form, Action<string, string> callback)
        {
            WWW www = new WWW(url, form);

            yield return www;

            callback(www.error, www.text);
            www.Dispose();
        }

        /// <summary>
        /// Copies each dictionary pair into a form field, then posts it like the form overload.
        /// </summary>
        IEnumerator HTTPRequest(string url, Dictionary<string, string> body, Action<string, string> callback)
        {
            WWWForm form = new WWWForm();

            foreach (KeyValuePair<string, string> pair in body)
            {
                form.AddField(pair.Key, pair.Value);
            }

            WWW www = new WWW(url, form);

            yield return www;

            callback(www.error, www.text);
            www.Dispose();
        }

        /// <summary>
        /// Builds a flat string map from every regex match, regardless of nesting. For example,
        /// "t": "12:30" splits into "t", " "12" and "30"; rejoining from the second part gives "
        /// "12:30"", and stripping quotes and trimming leaves 12:30.
        /// </summary>
        Dictionary<string, string> FromJsonToDictionary(string json)
        {
            Dictionary<string, string> dico = new Dictionary<string, string>();

            MatchCollection matches = Regex.Matches(json, m_pattern);

            foreach (Match match in matches)
            {
                // Splitting on every colon and rejoining the parts after the first keeps colons
                // that belong inside the value.
                string[] values = match.Value.Split(':');

                string value = string.Empty;

                for (int c = 1; c < values.Length; c++)
                {
                    if (!string.IsNullOrEmpty(value))
                        value += ":";

                    value += values[c];
                }

                // Quotes are removed anywhere in the key or value. A key matched twice, for
                // example from two array entries, makes Add throw.
                dico.Add(values[0].Replace("\"", string.Empty).Trim(), value.Replace("\"", string.Empty).Trim());
            }

            return dico;
        }

        /// <summary>
        /// Saves UnityEngine.Random's state and restores it after constructing the form, so random
        /// draws made during construction do not shift the sequence that other code sees.
        /// </summary>
        private WWWForm CreateForm()
        {
            var t = UnityEngine.Random.state;
            var ret = new WWWForm();
            UnityEngine.Random.state = t;

            return ret;
        }

        /// <summary>
        /// Multi-line dump of the session fields, one per line, including the token.
        /// </summary>
        public override string ToString()
        {
            string r = "Connected : " + m_connected;
            r += "\nToken : " + m_token;
            r += "\nRoom : " + m_roomID;
            r += "\nRequest ID : " + m_requestID;
            r += "\nLast Request : " + m_datetime;

            return r;
        }

    }
}
