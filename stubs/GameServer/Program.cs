// Stand-in for the game's online server: a plain in-memory HTTP server answering every endpoint that
// NorviVo.Network.AsynchronousNetwork posts to (accounts, devices, friends, invitations, rooms).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json;

namespace GameServer
{
    class User
    {
        public string name, email, password;
        public HashSet<string> devices = new HashSet<string>();
    }

    class Friendship
    {
        public User from, to;
        public bool confirmed;
    }

    class Invitation
    {
        public string id, name, room;
        public User from, to;
        public int player;
    }

    /// <summary>
    /// Two seats (players 0 and 1); request counts the accepted updates, datetime stamps the last change.
    /// </summary>
    class Room
    {
        public string id, datetime;
        public int seed, request;
        public User[] users = new User[2];
        public string[] names = new string[2];
        public bool[] left = new bool[2];
        public List<int> history = new List<int>();
    }

    class Seeker
    {
        public User user;
        public string name;
        public int player;
    }

    class Fail : Exception
    {
        public Fail(string message) : base(message) { }
    }

    static class Program
    {
        static readonly List<User> s_users = new List<User>();
        static readonly Dictionary<string, User> s_tokens = new Dictionary<string, User>();
        static readonly List<Friendship> s_friendships = new List<Friendship>();
        static readonly List<Invitation> s_invitations = new List<Invitation>();
        static readonly List<Room> s_rooms = new List<Room>();
        static readonly List<Seeker> s_seekers = new List<Seeker>();
        static readonly Dictionary<User, Room> s_matched = new Dictionary<User, Room>();
        static readonly Random s_random = new Random();
        static int s_lastID;
        static DateTime s_lastStamp;

        static void Main(string[] args)
        {
            string prefix = "http://127.0.0.1:" + (args.Length > 0 ? int.Parse(args[0]) : 8080) + "/";
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            Console.WriteLine("GameServer listening on " + prefix);

            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                try
                {
                    Serve(context);
                }
                catch (Exception e)
                {
                    // For example a request the listener already answered itself (411 for a body-less POST).
                    Console.WriteLine(context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath + " failed: " + e.Message);
                }
            }
        }

        static void Serve(HttpListenerContext context)
        {
            // The client appends endpoint names to its "Server" setting, so only the last segment counts.
            string endpoint = context.Request.Url.AbsolutePath.TrimEnd('/');
            endpoint = endpoint.Substring(endpoint.LastIndexOf('/') + 1);
            Dictionary<string, string> form = ReadForm(context.Request);
            int status = 200;
            object reply;

            try
            {
                reply = Handle(endpoint, form);
                if (reply == null)
                {
                    status = 404;
                    reply = Reply("error", "Unknown endpoint");
                }
            }
            catch (Fail e)
            {
                reply = Reply("error", e.Message);
            }
            catch (Exception e)
            {
                status = 500;
                reply = Reply("error", e.Message);
            }

            string json = JsonConvert.SerializeObject(reply);
            Console.WriteLine(context.Request.HttpMethod + " /" + endpoint + " " +
                string.Join(" ", form.Select(p => p.Key + "=" + (p.Key == "password" ? "***" : p.Value))) +
                " -> " + status + " " + json);

            byte[] bytes = Encoding.UTF8.GetBytes(json);
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        /// <summary>
        /// Fields of a url-encoded form.
        /// </summary>
        static Dictionary<string, string> ReadForm(HttpListenerRequest request)
        {
            Dictionary<string, string> form = new Dictionary<string, string>();
            string body;
            using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
                body = reader.ReadToEnd();

            foreach (string pair in body.Split('&'))
            {
                string[] kv = pair.Split(new[] { '=' }, 2);
                if (kv[0].Length > 0)
                    form[Decode(kv[0])] = kv.Length > 1 ? Decode(kv[1]) : string.Empty;
            }

            return form;
        }

        static string Decode(string s)
        {
            return Uri.UnescapeDataString(s.Replace('+', ' '));
        }

        static Dictionary<string, object> Reply(params object[] pairs)
        {
            Dictionary<string, object> reply = new Dictionary<string, object>();
            for (int i = 0; i < pairs.Length; i += 2)
                reply[(string)pairs[i]] = pairs[i + 1];

            return reply;
        }

        static string Field(Dictionary<string, string> form, string key)
        {
            string value;
            if (!form.TryGetValue(key, out value) || string.IsNullOrEmpty(value))
                throw new Fail("Missing " + key);

            return value;
        }

        static int Number(Dictionary<string, string> form, string key)
        {
            int value;
            if (!int.TryParse(Field(form, key), out value))
                throw new Fail("Invalid " + key);

            return value;
        }

        static int Seat(Dictionary<string, string> form)
        {
            int player = Number(form, "player");
            if (player != 0 && player != 1)
                throw new Fail("Invalid player");

            return player;
        }

        static User Auth(Dictionary<string, string> form)
        {
            string token;
            User user;
            if (!form.TryGetValue("token", out token) || token == null || !s_tokens.TryGetValue(token, out user))
                throw new Fail("Invalid token");

            return user;
        }

        static User ByName(string name)
        {
            return s_users.Find(u => string.Equals(u.name, name, StringComparison.OrdinalIgnoreCase));
        }

        static User ByEmail(string email)
        {
            return s_users.Find(u => string.Equals(u.email, email, StringComparison.OrdinalIgnoreCase));
        }

        static string NewToken(User user)
        {
            string token = Guid.NewGuid().ToString("N");
            s_tokens[token] = user;

            return token;
        }

        static string NextID()
        {
            return (++s_lastID).ToString();
        }

        /// <summary>
        /// Time of a change, strictly later than the one before, so a client sending back the last one it saw is told of any later change.
        /// </summary>
        static void Stamp(Room room)
        {
            DateTime now = DateTime.UtcNow;
            s_lastStamp = now > s_lastStamp ? now : s_lastStamp.AddTicks(1);
            room.datetime = s_lastStamp.ToString("yyyy-MM-dd HH:mm:ss.fffffff");
        }

        static Friendship Link(User a, User b)
        {
            return s_friendships.Find(f => (f.from == a && f.to == b) || (f.from == b && f.to == a));
        }

        static User Other(Friendship f, User user)
        {
            return f.from == user ? f.to : f.from;
        }

        static IEnumerable<object> InvitationList(User user, bool sent, bool received)
        {
            return s_invitations.Where(i => i.room == null && ((sent && i.from == user) || (received && i.to == user)))
                .Select(i => new { id = i.id, username = (i.from == user ? i.to : i.from).name, player = i.player, name = i.name, sender = i.from == user });
        }

        static Invitation FindInvitation(Dictionary<string, string> form, User user)
        {
            string id = Field(form, "id");
            Invitation invitation = s_invitations.Find(i => i.id == id && (i.from == user || i.to == user));
            if (invitation == null)
                throw new Fail("Unknown invitation");

            return invitation;
        }

        static Room NewRoom(User first, string firstName, int firstPlayer, User second, string secondName)
        {
            Room room = new Room { id = NextID(), seed = s_random.Next(int.MinValue, int.MaxValue) };
            room.users[firstPlayer] = first;
            room.names[firstPlayer] = firstName;
            room.users[1 - firstPlayer] = second;
            room.names[1 - firstPlayer] = secondName;
            Stamp(room);
            s_rooms.Add(room);

            return room;
        }

        static IEnumerable<Room> RoomsOf(User user)
        {
            return s_rooms.Where(r => SeatOf(r, user) >= 0);
        }

        /// <summary>
        /// The user's seat in the room, or -1 when not in it or already left.
        /// </summary>
        static int SeatOf(Room room, User user)
        {
            int seat = Array.IndexOf(room.users, user);

            return seat >= 0 && !room.left[seat] ? seat : -1;
        }

        static Room FindRoom(Dictionary<string, string> form, string key, User user)
        {
            string id = Field(form, key);
            Room room = RoomsOf(user).FirstOrDefault(r => r.id == id);
            if (room == null)
                throw new Fail("Unknown room");

            return room;
        }

        /// <summary>
        /// Choices joined by '-'; null when there are none yet, as the client tests for "null".
        /// </summary>
        static string History(Room room)
        {
            return room.history.Count == 0 ? null : string.Join("-", room.history);
        }

        static object Handle(string endpoint, Dictionary<string, string> f)
        {
            User me;
            User other;
            Friendship link;
            Invitation invitation;
            Room room;

            switch (endpoint)
            {
                case "email-exists":
                    return Reply("result", ByEmail(Field(f, "email")) != null);
                case "username-exists":
                    return Reply("result", ByName(Field(f, "username")) != null);
                case "create":
                    me = new User { name = Field(f, "username"), email = Field(f, "email"), password = Field(f, "password") };
                    if (ByName(me.name) != null)
                        throw new Fail("Username already exists");
                    if (ByEmail(me.email) != null)
                        throw new Fail("Email already exists");
                    s_users.Add(me);
                    return Reply("token", NewToken(me), "message", "Added to database");
                case "authenticate":
                    string login = Field(f, "login");
                    me = ByName(login) ?? ByEmail(login);
                    if (me == null || me.password != Field(f, "password"))
                        throw new Fail("Wrong login or password");
                    return Reply("token", NewToken(me), "message", "You are connected");
                case "associate-device":
                    Auth(f).devices.Add(Field(f, "device_id"));
                    return Reply("message", "Device associated");
                case "dissociate-device":
                    if (!Auth(f).devices.Remove(Field(f, "device_id")))
                        throw new Fail("Unknown device");
                    return Reply("message", "Device dissociated");
                case "get-info":
                    me = Auth(f);
                    return Reply("username", me.name, "email", me.email, "devices", me.devices.Count);
                case "get-matches":
                    me = Auth(f);
                    string pattern = f.ContainsKey("pattern") ? f["pattern"] : string.Empty;
                    return Reply("usernames", s_users.Where(u => u != me && u.name.IndexOf(pattern, StringComparison.OrdinalIgnoreCase) >= 0).Select(u => u.name));
                case "search-friend":
                    me = Auth(f);
                    other = ByName(Field(f, "term")) ?? ByEmail(f["term"]);
                    return Reply("result", other != null && other != me);
                case "get-friends":
                    me = Auth(f);
                    return Reply("friends", s_friendships.Where(x => x.from == me || x.to == me)
                        .Select(x => new { username = Other(x, me).name, confirmed = x.confirmed, waiting = !x.confirmed && x.to == me }));
                case "add-friend":
                    me = Auth(f);
                    other = ByName(Field(f, "username"));
                    if (other == null || other == me)
                        throw new Fail("Unknown user");
                    if (Link(me, other) != null)
                        throw new Fail("Already friends");
                    s_friendships.Add(new Friendship { from = me, to = other });
                    return Reply("message", "Friendship requested", "username", other.name);
                case "confirm-friendship":
                    me = Auth(f);
                    link = Link(me, ByName(Field(f, "username")));
                    if (link == null || link.to != me || link.confirmed)
                        throw new Fail("No friendship request");
                    link.confirmed = true;
                    return Reply("message", "Friendship confirmed", "username", link.from.name);
                case "delete-friend":
                    me = Auth(f);
                    link = Link(me, ByName(Field(f, "username")));
                    if (link == null)
                        throw new Fail("Unknown friend");
                    s_friendships.Remove(link);
                    return Reply("message", "Friend deleted");
                case "has-friendship-requests":
                    me = Auth(f);
                    return Reply("result", s_friendships.Exists(x => x.to == me && !x.confirmed));
                case "get-confirmed-friends":
                    me = Auth(f);
                    return Reply("usernames", s_friendships.Where(x => x.confirmed && (x.from == me || x.to == me)).Select(x => Other(x, me).name));
                case "get-waiting-friends":
                    me = Auth(f);
                    return Reply("friends", s_friendships.Where(x => !x.confirmed && (x.from == me || x.to == me))
                        .Select(x => new { username = Other(x, me).name, sender = x.from == me }));
                case "invite-friend":
                    me = Auth(f);
                    other = ByName(Field(f, "username"));
                    link = Link(me, other);
                    if (other == null || link == null || !link.confirmed)
                        throw new Fail("Not friends");
                    invitation = new Invitation { id = NextID(), from = me, to = other, name = Field(f, "name"), player = Seat(f) };
                    s_invitations.Add(invitation);
                    return Reply("id", invitation.id, "message", "Invitation sent");
                case "has-invitations":
                    me = Auth(f);
                    return Reply("result", s_invitations.Exists(i => i.to == me && i.room == null));
                case "get-invitations":
                    return Reply("invitations", InvitationList(Auth(f), true, true));
                case "get-recipient-invitations":
                    return Reply("invitations", InvitationList(Auth(f), false, true));
                case "get-sender-invitations":
                    return Reply("invitations", InvitationList(Auth(f), true, false));
                case "check-invitation":
                    invitation = FindInvitation(f, Auth(f));
                    return invitation.room == null ? Reply("message", "Waiting for answer") : Reply("room", invitation.room, "message", "Invitation accepted");
                case "delete-invitation":
                    invitation = FindInvitation(f, Auth(f));
                    s_invitations.Remove(invitation);
                    return Reply("id", invitation.id, "message", "Invitation deleted");
                case "accept-invitation":
                    me = Auth(f);
                    invitation = FindInvitation(f, me);
                    if (invitation.to != me || invitation.room != null)
                        throw new Fail("Unknown invitation");
                    room = NewRoom(invitation.from, invitation.name, invitation.player, me, Field(f, "name"));
                    invitation.room = room.id;
                    return Reply("id", room.id, "message", "Invitation accepted");
                case "get-rooms-number":
                    return Reply("result", RoomsOf(Auth(f)).Count());
                case "get-rooms":
                    me = Auth(f);
                    return Reply("rooms", RoomsOf(me).Select(r => new { id = r.id, username = r.users[1 - SeatOf(r, me)].name, name1 = r.names[0], name2 = r.names[1], player = SeatOf(r, me) }));
                case "delete-room":
                    me = Auth(f);
                    room = FindRoom(f, "id", me);
                    room.left[SeatOf(room, me)] = true;
                    if (room.left[0] && room.left[1])
                        s_rooms.Remove(room);
                    return Reply("message", "Room deleted");
                case "find-random-partner":
                    me = Auth(f);
                    string name = Field(f, "name");
                    int player = Seat(f);
                    if (s_matched.TryGetValue(me, out room))
                    {
                        s_matched.Remove(me);
                        return Reply("message", "Created room", "id", room.id);
                    }
                    s_seekers.RemoveAll(s => s.user == me);
                    Seeker partner = s_seekers.Find(s => s.player != player);
                    if (partner == null)
                    {
                        s_seekers.Add(new Seeker { user = me, name = name, player = player });
                        return Reply("message", "Waiting for partner");
                    }
                    s_seekers.Remove(partner);
                    room = NewRoom(me, name, player, partner.user, partner.name);
                    s_matched[partner.user] = room;
                    return Reply("message", "Created room", "id", room.id);
                case "get-room-data":
                    me = Auth(f);
                    room = FindRoom(f, "id", me);
                    return Reply("id", room.id, "seed", room.seed, "player", SeatOf(room, me), "name1", room.names[0], "name2", room.names[1],
                        "history", History(room), "request", room.request, "datetime", room.datetime, "closed", room.left.Contains(true));
                case "update-room":
                    me = Auth(f);
                    room = FindRoom(f, "room", me);
                    if (room.left.Contains(true))
                        throw new Fail("Room closed");
                    // The client sends the request number after the last accepted one; the replies give the
                    // number of accepted ones, as get-room-data does.
                    if (Number(f, "request") != room.request + 1)
                        throw new Fail("Wrong request number");
                    room.history.Add(Number(f, "punchline"));
                    room.request++;
                    Stamp(room);
                    return Reply("request", room.request, "datetime", room.datetime);
                case "check-room-update":
                    me = Auth(f);
                    room = FindRoom(f, "room", me);
                    string since = f.ContainsKey("datetime") ? f["datetime"] : string.Empty;
                    return Reply("request", room.request, "datetime", room.datetime, "updated", room.datetime != since,
                        "closed", room.left.Contains(true), "history", History(room));
            }

            return null;
        }
    }
}
