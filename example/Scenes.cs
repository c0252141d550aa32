// The host's part: the menu scene and the game scene "OTC2", as their scene files would hold them.
using Helper.Animation;
using Helper.UI;
using NorviVo.Network;
using NorviVo.Template.Classic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Anchor = NorviVo.Template.Classic.MessagesCreator.Anchor;

static class Scenes
{
    /// <summary>
    /// Play continues the saved game, or, with no save, asks for a side and starts a new one; the
    /// language is chosen with the dropdown or the buttons; an outdated save is removed at start.
    /// </summary>
    public static void Menu()
    {
        new GameObject("Main Camera", typeof(Camera));
        new GameObject("FX Audio Source", typeof(AudioSource));
        var canvas = Build.Node("Canvas", null, typeof(Canvas));
        var t = canvas.transform;
        var menu = canvas.AddComponent<MenuTemplate>();
        menu.sceneName = "OTC2";
        menu.rateGame = new MenuTemplate.PlatformDependantURL { android = "https://example.com/last-boat/rate" };
        menu.soundtrack = new MenuTemplate.PlatformDependantURL { android = "https://example.com/last-boat/soundtrack" };
        menu.validation = Resources.Load<AudioClip>("Sounds/Validation");
        menu.cancel = Resources.Load<AudioClip>("Sounds/Cancel");
        var script = canvas.AddComponent<MenuScript>();
        Build.Label("Title", t, "Title");

        var main = Build.Node("Main", t);
        var side = Build.Node("Side", t);
        var check = main.AddComponent<CheckExistingSaveAction>();
        check.onSave = new UnityEvent();
        check.onSave.AddListener(() => script.LoadGame(0));
        check.onNoSave = new UnityEvent();
        check.onNoSave.AddListener(() => { main.SetActive(false); side.SetActive(true); });
        Button("Play", main.transform, "Play", () => menu.PlaySound("Validation"), check.Execute);
        Build.Label("Label", main.transform, "Language");
        var language = Build.Node("Language", main.transform, typeof(Dropdown));
        language.GetComponent<Dropdown>().captionText = Build.Add<Text>("Caption", language.transform);
        language.AddComponent<SetDropDownLanguage>();
        language.AddComponent<LanguageSetting>();
        foreach (var name in new[] { "English", "French" })
        {
            var select = Button(name, main.transform, name, () => menu.PlaySound("Validation")).gameObject.AddComponent<SelectLanguageAction>();
            Build.Set(select, "m_language", name);
            select.GetComponent<Button>().onClick.AddListener(select.Execute);
        }
        Button("Rate", main.transform, "Rate", () => menu.OpenURL("Rate"));
        Button("Soundtrack", main.transform, "Soundtrack", () => menu.OpenURL("Soundtrack"));

        Build.Label("Label", side.transform, "Side");
        for (int player = 0; player < 2; player++)
        {
            var select = Button("Player " + (player + 1), side.transform, "Player " + (player + 1), () => menu.PlaySound("Validation"))
                .gameObject.AddComponent<SelectPlayerAction>();
            Build.Set(select, "m_player", player);
            select.GetComponent<Button>().onClick.AddListener(select.Execute);
            select.GetComponent<Button>().onClick.AddListener(menu.LoadGameScene);
        }
        Button("Back", side.transform, "Back", () => menu.PlaySound("Cancel"), () => { side.SetActive(false); main.SetActive(true); });
        side.SetActive(false);
        OnlineMenu.Build(t);

        var popup = Build.Node("Old Save", t);
        Build.Label("Text", popup.transform, "Old save");
        Button("OK", popup.transform, "OK", () => popup.SetActive(false));
        popup.SetActive(false);
        News.Build(t);
        var remove = new GameObject("Save Check").AddComponent<RemoveCorruptSave>();
        remove.popup = popup;
        remove.oldVPFileName = "Prologue";
    }

    static Button Button(string name, Transform parent, string key, params UnityAction[] onClick)
    {
        var button = Build.Button(name, parent, key, onClick);
        button.gameObject.AddComponent<ScalableButton>();
        return button;
    }

    /// <summary>
    /// The game: the queue is placed before the configuration, so that it finds the template's
    /// objects at its Start before the configuration hides the cutscene loader.
    /// </summary>
    public static void Game()
    {
        new GameObject("Main Camera", typeof(Camera));
        new GameObject("Queue", typeof(Queue));
        new GameObject("Game", typeof(GameLoader));
        var creator = new GameObject("Messages Creator").AddComponent<MessagesCreator>();
        Build.Set(creator, "m_messageSkins", new[]
        {
            Skin("1", Anchor.Right, "Me"), Skin("2", Anchor.Left, "Partner"), Skin("Narrator", Anchor.Center, "Narrator"), Skin("Neutral", Anchor.Center, "Info"),
        });
        Build.Set(creator, "m_pictureSkins", new[]
        {
            new MessagesCreator.PictureSkin { name = "Picture", anchor = Anchor.Center, animations = new MessagesCreator.CoreSkin.Animation[0] },
        });
        new GameObject("FX Audio Source", typeof(FXManager));
        Music();
        var ending = new GameObject("Ending").AddComponent<Ending>();
        new GameObject("Room Update", typeof(CheckRoomUpdate));
        new GameObject("Configuration", typeof(ConfigurationFactory));

        var canvas = Build.Node("Canvas", null, typeof(Canvas));
        var navigation = canvas.AddComponent<MenuTemplate>();
        navigation.sceneName = "Menu";
        Build.Button("Menu", canvas.transform, "Menu", navigation.LoadGameScene);
        var end = Build.Node("End", canvas.transform);
        Build.Label("Text", end.transform, "The end");
        Build.Button("Menu", end.transform, "Menu", navigation.LoadGameScene);
        end.SetActive(false);
        ending.onEnding = new UnityEvent();
        ending.onEnding.AddListener(() => end.SetActive(true));
    }

    static MessagesCreator.Skin Skin(string name, Anchor anchor, string sprite)
    {
        return new MessagesCreator.Skin
        {
            name = name, anchor = anchor, sprite = Resources.Load<Sprite>("Skins/" + sprite), textColor = Color.black,
            animations = new MessagesCreator.CoreSkin.Animation[0],
        };
    }

    /// <summary>
    /// Two sources cross-fade: the first fades out when played, the second fades in.
    /// </summary>
    static void Music()
    {
        var music = new GameObject("Music");
        var sources = new AudioSource[2];
        for (int i = 0; i < 2; i++)
        {
            var source = new GameObject("Source " + (i + 1), typeof(AudioSource)).GetComponent<AudioSource>();
            source.transform.SetParent(music.transform);
            source.volume = 1 - i;
            source.gameObject.AddComponent<VolumeFade>().target = i;
            sources[i] = source;
        }
        sources[0].clip = Resources.Load<AudioClip>("Musics/Silence");
        var manager = music.AddComponent<MusicManager>();
        Build.Set(manager, "m_source1", sources[0]);
        Build.Set(manager, "m_source2", sources[1]);
    }
}
