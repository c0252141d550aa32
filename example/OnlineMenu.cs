// The host's part: the online panels of the menu scene, as the scene file would hold them: account,
// sign-in, friends, invitations and rooms, made of the project's network actions, and the start of
// an online game (NorviVo.Network.StartOnlineGame).
using Helper.UI;
using NorviVo.Network;
using NorviVo.Template.Classic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Ui = Build;

static class OnlineMenu
{
    const string GameScene = "OTC2";

    /// <summary>
    /// "Online" opens the tabs; the friends, invitations and rooms tabs need a connection.
    /// </summary>
    public static void Build(Transform canvas)
    {
        // These registrations come first because Friends and Invitations load "Prefabs/Friend" and
        // "Prefabs/Invitation" through Resources.Load while they build.
        PlayerLoop.RegisterPrefab("Prefabs/Invitation", Invitation);
        PlayerLoop.RegisterPrefab("Prefabs/Friend", Friend);
        var online = Ui.Node("Online", canvas);
        GameObject tabs = null;
        // The lambda reads tabs when the button is clicked, by which time the next line has
        // assigned it.
        Ui.Button("Open", online.transform, "Online", () => tabs.SetActive(true));
        tabs = Ui.Node("Tabs", online.transform);
        var start = online.AddComponent<StartOnlineGame>();
        start.sceneName = GameScene;
        var names = new[] { "Account", "Friends", "Invitations", "Rooms" };
        var panels = new GameObject[names.Length];
        // show activates only the panel passed in and deactivates the others, so show(null) hides
        // every panel.
        UnityAction<GameObject> show = panel => { foreach (var p in panels) p.SetActive(p == panel); };
        for (int i = 0; i < names.Length; i++)
        {
            // This copies the index for the closures below. C# shares the for variable, so without
            // the copy every listener would read 4 and panels[4] would be out of range.
            var n = i;
            var tab = Ui.Button(names[i], tabs.transform, names[i]);
            // The Account tab opens its panel directly. The other tabs first run VerifyConnection
            // and open their panel only on its response.
            if (i == 0)
            {
                tab.onClick.AddListener(() => show(panels[n]));
                continue;
            }
            var verify = tab.gameObject.AddComponent<VerifyConnection>();
            tab.onClick.AddListener(verify.Execute);
            verify.onResponse.AddListener(o => show(panels[n]));
        }
        Ui.Button("Close", tabs.transform, "Close", () => tabs.SetActive(false));
        // The listeners read panels[n] at click time, so the panels can be filled in after the
        // loop.
        panels[0] = Account(Ui.Node(names[0], tabs.transform).transform);
        panels[1] = Friends(Ui.Node(names[1], tabs.transform).transform);
        panels[2] = Invitations(Ui.Node(names[2], tabs.transform).transform, start);
        panels[3] = Rooms(Ui.Node(names[3], tabs.transform).transform, start);
        show(null);
        tabs.SetActive(false);
    }

    static GameObject Account(Transform t)
    {
        Ui.Label("Create", t, "Create an account");
        // The pattern needs at least three word characters: "ab" fails and "abc" passes.
        var username = Validated<UsernameValidation>(t, "Username", @"^\w{3,}$", "Invalid username");
        // The event has to exist before Hint subscribes to it. An event assigned after the Hint
        // call would not carry the hint's listener.
        username.onNetworkError = new UnityEvent();
        Hint(t, "Username taken", username.inputField, username.onNetworkError);
        var email = Validated<EmailValidation>(t, "Email", @"^[^@\s]+@[^@\s]+\.\w+$", "Invalid email");
        email.onNetworkError = new UnityEvent();
        Hint(t, "Email taken", email.inputField, email.onNetworkError);
        var password = Validated<InputValidation>(t, "Password", ".{6,}", "At least 6 characters").inputField;
        // The confirmation field is given the password field. Its own pattern only checks the
        // length.
        Validated<ConfirmPasswordValidation>(t, "Confirm password", ".{6,}", "Passwords differ").field = password;
        var create = Action<CreateAccount>(t, "Create account");
        create.username = username.inputField;
        create.email = email.inputField;
        create.password = password;

        Ui.Label("Sign in", t, "Sign in");
        var login = Field(t, "Username or email");
        var secret = Field(t, "Password");
        var signIn = Action<Authenticate>(t, "Sign in");
        signIn.login = login;
        signIn.password = secret;
        // With no field and no event, this label is shown only by the two response listeners
        // below, and nothing hides it again.
        var connected = Hint(t, "Connected", null, null);
        create.onResponse.AddListener(o => connected.SetActive(true));
        signIn.onResponse.AddListener(o => connected.SetActive(true));
        return t.gameObject;
    }

    /// <summary>
    /// Search and add; the requests (sent and received) are listed to confirm the chosen one, the
    /// friends each with a remove button.
    /// </summary>
    static GameObject Friends(Transform t)
    {
        var name = Field(t, "Friend's name");
        var search = Action<SearchFriend>(t, "Search");
        search.inputField = name;
        // Both events are created before the Hint calls subscribe to them. Editing the name hides
        // both hints again.
        search.onFound = new UnityEvent();
        search.onNotFound = new UnityEvent();
        Hint(t, "Player found", name, search.onFound);
        Hint(t, "No such player", name, search.onNotFound);
        // AddFriend reads the same name field that the search used.
        Action<AddFriend>(t, "Add friend").friendToAdd = name;

        Ui.Label("Requests", t, "Friend requests");
        // With value "username", each request item has the username as both its label and its
        // value.
        var requests = List(t, null, "username");
        var waiting = Action<GetWaitingFriends>(t, "List requests");
        waiting.onResponse.AddListener(requests.GetComponent<FillList>().Fill);
        var confirm = Action<ConfirmFriendship>(t, "Confirm");
        confirm.list = requests;
        Ui.Label("Friends", t, "Friends");
        var friends = List(t, Resources.Load<GameObject>("Prefabs/Friend").GetComponent<Item>(), "username");
        var confirmed = Action<GetConfirmedFriends>(t, "List friends");
        confirmed.onResponse.AddListener(friends.GetComponent<FillList>().Fill);
        // After a confirmation, both lists are requested again, so the confirmed entry moves from
        // requests to friends.
        confirm.onResponse.AddListener(o => { waiting.Execute(); confirmed.Execute(); });
        return t.gameObject;
    }

    static GameObject Friend()
    {
        // The item is built without a parent. The List at 1097 takes it as its template.
        var item = Ui.Node("Friend", null, typeof(Item));
        item.GetComponent<Item>().text = Ui.Add<Text>("Text", item.transform);
        var remove = Action<RemoveFriend>(item.transform, "Remove friend");
        remove.friend = item.GetComponent<Item>();
        // A successful removal destroys only this item, so the friends list is not requested
        // again.
        remove.onResponse.AddListener(o => Object.Destroy(item));
        return item;
    }

    /// <summary>
    /// Invite: the answer is awaited (the invitation can be cancelled meanwhile), and the game starts
    /// once it is accepted. Received invitations are accepted under a name, or declined.
    /// </summary>
    static GameObject Invitations(Transform t, StartOnlineGame start)
    {
        Side(t);
        var friend = Field(t, "Friend's name");
        var officer = Field(t, "Your name in the story");
        var invite = Action<InviteFriend>(t, "Invite");
        invite.friend = friend;
        invite.officerName = officer;
        var waiting = Ui.Node("Waiting", t);
        Ui.Label("Text", waiting.transform, "Waiting for an answer");
        // WaitForAnswer launches this checker, so it has to be assigned before an invitation is
        // sent.
        start.checker = waiting.AddComponent<CheckInvitation>();
        waiting.AddComponent<DisplayError>();
        // The checker's response goes to Play, which stores it as roomID when it is a string and
        // then loads the game scene.
        start.checker.onResponse.AddListener(start.Play);
        var cancel = Action<CancelInvitation>(waiting.transform, "Cancel invitation");
        cancel.onResponse.AddListener(o => waiting.SetActive(false));
        // UnityEvent listeners run in the order they were added. The cancel action first gets the
        // invitation's fields, such as its id, then the waiting panel appears, then WaitForAnswer
        // starts the checker with that id.
        invite.onResponse.AddListener(cancel.SetFromJson);
        invite.onResponse.AddListener(o => waiting.SetActive(true));
        invite.onResponse.AddListener(start.WaitForAnswer);
        waiting.SetActive(false);

        Ui.Label("Received", t, "Invitations received");
        // With the default value "id", each received invitation is labelled by username and
        // carries the invitation id. FillList passes the entry's fields to the item's
        // AcceptInvitation through SetFromJson.
        var list = List(t, Resources.Load<GameObject>("Prefabs/Invitation").GetComponent<Item>());
        Action<GetRecipientInvitations>(t, "Refresh").onResponse.AddListener(list.GetComponent<FillList>().Fill);
        Action<DeleteInvitation>(t, "Decline").list = list;
        return t.gameObject;
    }

    /// <summary>
    /// A received invitation: its id comes from the list, the name is typed beside it.
    /// </summary>
    static GameObject Invitation()
    {
        var item = Ui.Node("Invitation", null, typeof(Item), typeof(Button));
        item.GetComponent<Item>().text = Ui.Add<Text>("Text", item.transform);
        var officer = Field(item.transform, "Your name in the story");
        var accept = Action<AcceptInvitation>(item.transform, "Accept");
        accept.officerName = officer;
        // Each invitation item has its own StartOnlineGame. Its Awake sets Online to false, and
        // Play, called with AcceptInvitation's reply, sets it to true before loading the scene.
        var start = item.AddComponent<StartOnlineGame>();
        start.sceneName = GameScene;
        accept.onResponse.AddListener(start.Play);
        return item;
    }

    static GameObject Rooms(Transform t, StartOnlineGame start)
    {
        Side(t);
        // FindPartner reads this field and the side chosen in the menu.
        start.officerName = Field(t, "Your name in the story");
        GameObject search = null;
        // The button's two callbacks show the search panel and then call FindPartner. Like tabs
        // above, search is read only at click time.
        Ui.Button("Find", t, "Find a partner", () => search.SetActive(true), start.FindPartner);
        search = Ui.Node("Search", t);
        // FindPartner launches this finder with Play as its callback, so a partner found starts
        // the game.
        start.finder = search.AddComponent<FindRandomPartner>();
        Ui.Label("Text", search.transform, "Looking for a partner");
        Ui.Button("Stop", search.transform, "Stop", () => search.SetActive(false));
        search.SetActive(false);

        // A null template gives plain button items, and value "id" makes each item's value the
        // room id.
        var list = List(t, null);
        var rooms = Action<GetRooms>(t, "List rooms");
        // Fill runs before the listener below because it was added first, so the items exist when
        // their clicks are wired.
        rooms.onResponse.AddListener(list.GetComponent<FillList>().Fill);
        // The picked room is the one to close: its item hands its id to the client's roomID.
        rooms.onResponse.AddListener(o =>
        {
            // GetComponentsInChildren without true skips inactive objects, so the hidden template
            // gets no click handler.
            foreach (var item in list.GetComponentsInChildren<Item>())
                item.GetComponent<Button>().onClick.AddListener(() => AsynchronousNetwork.instance.roomID = (string)item.value.value.GetValue());
        });
        var close = Action<CloseSelectedRoom>(t, "Close room");
        var closed = Hint(t, "Room closed", null, null);
        close.onResponse.AddListener(o => closed.SetActive(true));
        return t.gameObject;
    }

    /// <summary>
    /// The side taken online, as the menu's side buttons set it.
    /// </summary>
    static void Side(Transform parent)
    {
        Ui.Label("Side", parent, "Side");
        // player is 0-based and the labels add 1, so "Player 1" carries 0 and "Player 2" carries
        // 1.
        for (int player = 0; player < 2; player++)
        {
            var select = Ui.Button("Player " + (player + 1), parent, "Player " + (player + 1)).gameObject.AddComponent<SelectPlayerAction>();
            Ui.Set(select, "m_player", player);
            select.GetComponent<Button>().onClick.AddListener(select.Execute);
        }
    }

    /// <summary>
    /// A button running a network action whose errors show in the pop-up.
    /// </summary>
    static T Action<T>(Transform parent, string key) where T : NetworkAction
    {
        var button = Ui.Button(key, parent, key);
        var action = button.gameObject.AddComponent<T>();
        // DisplayError sits on the same object as the action, so the action's errors appear in the
        // pop-up.
        button.gameObject.AddComponent<DisplayError>();
        // The action is returned so the caller can set its fields and listen to its response.
        button.onClick.AddListener(action.Execute);
        return action;
    }

    static InputField Field(Transform parent, string key)
    {
        var field = Ui.Add<InputField>(key, parent);
        // The placeholder shows the key until text is typed.
        field.placeholder = Ui.Label("Placeholder", field.transform, key);
        field.textComponent = Ui.Add<Text>("Text", field.transform);
        return field;
    }

    static T Validated<T>(Transform parent, string key, string pattern, string error) where T : InputValidation
    {
        var validation = Field(parent, key).gameObject.AddComponent<T>();
        // Field put the InputField on the same object, so GetComponent finds it.
        validation.inputField = validation.GetComponent<InputField>();
        validation.pattern = pattern;
        // The error hint appears when the validation fires onShowErrorMessage and hides again when
        // the field is edited.
        Hint(parent, error, validation.inputField, validation.onShowErrorMessage);
        return validation;
    }

    /// <summary>
    /// A hidden text, shown when the event fires and hidden again as the field is edited.
    /// </summary>
    static GameObject Hint(Transform parent, string key, InputField field, UnityEvent show)
    {
        var hint = Ui.Label(key, parent, key).gameObject;
        // A null event leaves showing the hint to other code. A null field means editing never
        // hides it.
        if (show != null)
            show.AddListener(() => hint.SetActive(true));
        if (field != null)
            field.onValueChanged.AddListener(text => hint.SetActive(false));
        hint.SetActive(false);
        return hint;
    }

    static List List(Transform parent, Item template, string value = "id")
    {
        var list = Ui.Node("List", parent).AddComponent<List>();
        // A hidden template is built with a Button so that Rooms can wire its clicks. It stays
        // inactive and is never shown as an entry.
        if (template == null)
        {
            template = Ui.Node("Item", list.transform, typeof(Item), typeof(Button)).GetComponent<Item>();
            template.text = Ui.Add<Text>("Text", template.transform);
            template.gameObject.SetActive(false);
        }
        list.template = template;
        var fill = list.gameObject.AddComponent<FillList>();
        fill.list = list;
        // Only value is set here; label keeps FillList's default "username". Example: an entry
        // with username "player1" and id "42" becomes an item labelled player1 with value 42, or
        // value player1 when value is "username".
        fill.value = value;
        return list;
    }
}
