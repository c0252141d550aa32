// Writes the game's binary data into 002_NorviVo/Resources (or the folder given as argument):
// NorviVo/Settings.bytes and the sample story "Sample", one file per language of the settings.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Helper.Utilities;
using NorviVo.Adjustable;
using NorviVo.Engine;
using NorviVo.Engine.Effects;
using NorviVo.Template.Classic;
using UnityEngine;

/// <summary>
/// Main drives everything in order: settings file, then protobuf setup, then the infos file and one
/// story file per entry of s_languages, with T reading s_lang to choose each line's text.
/// </summary>
static class DataWriter
{
    /// <summary>
    /// Story names the folder, the file prefix and the Loader Data file, so all three stay in step;
    /// with the default root the files are NorviVo/Files/Sample/Sample_infos.bytes, Sample_0.bytes
    /// and Sample_1.bytes.
    /// </summary>
    const string Story = "Sample";
    /// <summary>
    /// The list index is the language number in the story file names and the value stored under
    /// "Languages"; T returns the English text for index 0 and the French text for every other
    /// index.
    /// </summary>
    static readonly List<string> s_languages = new List<string> { "English", "French" };

    static void Main(string[] args)
    {
        // A relative path, resolved against the working directory the tool is started from.
        string root = args.Length > 0 ? args[0] : "002_NorviVo/Resources";
        // File.Create does not create missing folders, so the story folder is made first;
        // CreateDirectory also makes root and NorviVo along the way, which the settings file needs
        // too.
        Directory.CreateDirectory(Path.Combine(root, "NorviVo/Files/" + Story));
        // The settings go through DataManager rather than the protobuf calls below, so they are
        // written before ProtobufManager.Init runs.
        DataManager.SaveBinaryData(Path.Combine(root, "NorviVo/Settings.bytes"), Settings());

        ProtobufManager.Init();
        // A file-name prefix, not a folder: suffixes are appended to it, and the last Story
        // segment becomes part of each file name.
        string folder = Path.Combine(root, "NorviVo/Files/" + Story + "/" + Story);
        // players = 2 matches the masks in Objects, where choices belong to player 1 (bit 1) or
        // player 2 (bit 2).
        using (var file = File.Create(folder + "_infos.bytes"))
            ProtoBuf.Serializer.Serialize(file, new Infos { players = 2 });
        // lang feeds both the file suffix and Objects, so with the list as written Sample_0.bytes
        // holds the English texts and Sample_1.bytes the French ones.
        for (int lang = 0; lang < s_languages.Count; lang++)
            using (var file = File.Create(folder + "_" + lang + ".bytes"))
                ProtoBuf.Serializer.Serialize(file, new FictionObjectsContainer(Objects(lang)));
    }

    /// <summary>
    /// Fills the fields dictionary under display-name keys; values mix strings, numbers, Type
    /// objects and data objects.
    /// </summary>
    static EngineSettingsContainer Settings()
    {
        // One curve instance is shared by the flow, buttons and background entries.
        var curve = new Custom.Serialization.SerializableAnimationCurve();
        var settings = new EngineSettingsContainer();
        var fields = settings.fields;
        fields["Serialization Mode"] = "Protobuf";
        fields["Server"] = "http://127.0.0.1:8080/";
        fields["Languages"] = s_languages;
        fields["Template"] = "Classic";
        fields["Templates Folder"] = "Templates/";
        fields["Backgrounds Folder"] = "Backgrounds/";
        fields["Characters Folder"] = "Characters/";
        fields["Pictures Folder"] = "Pictures/";
        fields["Musics Folder"] = "Musics/";
        fields["Sounds Folder"] = "Sounds/";
        fields["Kinematics Folder"] = "Kinematics/";
        fields["Events Handler"] = typeof(NorviVo.Template.Classic.EventsHandlers.DefaultEventsHandler);
        fields["Player Input Sound"] = "Sounds/Tap";
        fields["Right Margin"] = 10;
        fields["Left Margin"] = 10;
        // file = Story ties the loader to the files Main writes.
        fields["Loader Data"] = new GameLoaderData { file = Story, startMaxPunchlines = 4 };
        fields["UI Manager Data"] = new MobileUIManagerData
        {
            margin = 10, tapToHide = true, inputRequiredFeedback = "Prefabs/InputRequired",
            feedbacks = new[] { "Prefabs/Checkpoint", "Prefabs/WaitingValidation", "Prefabs/OtherPlayerTurn" }
        };
        fields["Flow Data"] = new MobileFlowData { animation = typeof(Helper.Animation.AnimationMove), duration = 0.3f, serializableCurve = curve, style = "BottomToTop" };
        fields["Buttons Data"] = new MobileButtonsData
        {
            animation = typeof(NorviVo.Template.Classic.Animation.SlideUp), duration = 0.3f, serializableCurve = curve,
            templatePath = "Prefabs/Button", buttonsNumber = 4, topPadding = 8, bottomPadding = 8, betweenButtons = 6
        };
        // The same fade data object serves both the background and the character entries.
        var fade = new BackgroundAnimationData { duration = 0.5f, curve = curve };
        fields["Background Data"] = new BackgroundData
        {
            start = "Backgrounds/Night", animation = typeof(BackgroundAnimation), data = fade,
            nameObj = "Prefabs/BackgroundName", fadeDuration = 0.5f, fadeCurve = curve
        };
        // The empty start means no character is shown at first; the keeper appears only through
        // the lighthouse line's ChangeCharacter effect.
        fields["Character Data"] = new BackgroundItemData { start = string.Empty, animation = typeof(BackgroundAnimation), data = fade };
        fields["Kinematics Loader Data"] = new KinematicsLoaderData { padding = 10, prefab = "Prefabs/KinematicText", fadeDuration = 0.5f };
        fields["Music Manager Data"] = new MusicManagerData { crossFadeDuration = 1f };
        return settings;
    }

    /// <summary>
    /// Set by Objects before the array is built; T reads it, so T gives the right text only inside
    /// an Objects call.
    /// </summary>
    static int s_lang;

    /// <summary>
    /// The sample story: 0 and 3, 6, 9, 10, 14, 16 are lines of the narrator; 1, 2, 7, 8, 15 are
    /// choices of player 1 and 4, 5, 11, 12, 13 of player 2; 9 is a dead end after the checkpoint
    /// made in 3, 16 the ending; 13 needs a counter that no line sets.
    /// </summary>
    static FictionObject[] Objects(int lang)
    {
        s_lang = lang;
        // An element's index is the id that children arrays refer to, so inserting or reordering
        // elements changes every link; for example, index 3 leads to 4 and 5, the two player 2
        // choices.
        return new FictionObject[]
        {
            Line(T("Night falls on the harbour. «name|1» and «name|2» wait for the last boat.", "La nuit tombe sur le port. «name|1» et «name|2» attendent le dernier bateau."), -1, 0, new[] { 1, 2 },
                new ChangeBackground { background = "Harbour" }, new ChangeMusic { music = "Waves" },
                Neutral(T("A bell rings far away.", "Une cloche sonne au loin."), 2)).Tagged("Start"),
            Line(T("Let's climb to the lighthouse.", "Montons au phare."), 1, 200, new[] { 3 }, new PlaySound { sound = "Door" }),
            Line(T("It's cold, «name|2». Let's go in.", "Il fait froid, «name|2». Entrons."), 1, 100, new[] { 3 }),
            Line(T("An old keeper opens the door and unfolds a map.", "Un vieux gardien ouvre la porte et déplie une carte."), -1, 0, new[] { 4, 5 },
                new ChangeBackground { background = "Lighthouse" }, new ChangeCharacter { character = "Keeper" },
                new AddPicture { picture = "Map", skin = "Picture" },
                new CreateCheckpoint { name = "Lighthouse" }, new SetActiveCheckpoint { name = "Lighthouse" }),
            Line(T("The map shows a cellar, «name|1».", "La carte montre une cave, «name|1»."), 2, 100, new[] { 6 }),
            Line(T("Look, stairs up to the lamp!", "Regarde, un escalier vers la lampe !"), 2, 200, new[] { 6 }),
            Line(T("A cold draught comes from below, a light shines from above.", "Un courant d'air froid monte d'en bas, une lumière brille en haut."), -1, 0, new[] { 7, 8 }),
            Line(T("Let's go down to the cellar.", "Descendons à la cave."), 1, 50, new[] { 9 }),
            Line(T("Let's climb to the lamp.", "Montons à la lampe."), 1, 200, new[] { 10 }),
            Line(T("The cellar door slams shut behind you. Nobody will hear you now.", "La porte de la cave claque derrière vous. Personne ne vous entendra."), -1, 0, new int[0],
                new ChangeBackground { background = "Cellar" }, new PlaySound { sound = "Door" }, new ChangeMusic { music = "Drone" }),
            Line(T("From the lamp you see the lights of the boat.", "De la lampe, vous voyez les feux du bateau."), -1, 0, new[] { 11, 12, 13 },
                new PlayKinematic { kinematic = "Boat" }, new ChangeMusic { music = "Fanfare", mode = MusicManager.Mode.Interlude }),
            Line(T("Light the lamp!", "Allume la lampe !"), 2, 200, new[] { 14 }),
            Line(T("Wave at the boat.", "Fais signe au bateau."), 2, 100, new[] { 14 }).Tagged("Tired", true),
            Line(T("Open the old chest with the key.", "Ouvre le vieux coffre avec la clé."), 2, 250, new[] { 14 }).Counted("Keys", '≥', 1),
            Line(T("The lamp blazes.", "La lampe s'embrase."), -1, 0, new[] { 15 }, Neutral(T("The boat turns towards the harbour.", "Le bateau tourne vers le port."), 0)),
            Line(T("We made it, «name|2»!", "On a réussi, «name|2» !"), 1, 128, new[] { 16 }),
            Line(T("The end.", "Fin."), -1, 0, new int[0], new LaunchEnding()),
        };
    }

    static string T(string english, string french)
    {
        return s_lang == 0 ? english : french;
    }

    /// <summary>
    /// A line: mask -1 is the narrator (every player sees it), else the bits of the players whose
    /// choice it is.
    /// </summary>
    static CustomPunchline Line(string text, int mask, byte botPriority, int[] children, params Effect[] effects)
    {
        // A narrator line (mask -1) is not player input and gets the "Narrator" skin; a choice
        // with mask 1 or 2 is player input with an empty skin.
        var line = new CustomPunchline
        {
            isPlayerInput = mask != -1, skin = mask == -1 ? "Narrator" : string.Empty, botPriority = botPriority, children = children, effects = effects
        };
        // The mask is set through the object the punchline already holds, by assigning its value.
        line.mask.value = mask;
        Set(line, typeof(Punchline), "m_text", text);
        // The flag is true when the text contains «, the marker of placeholders such as «name|2»;
        // "The end." gets false.
        Set(line, typeof(Punchline), "m_hasDynamicText", text.Contains("«"));
        return line;
    }

    static AddNeutralMessage Neutral(string text, byte delayed)
    {
        // The message gets an empty PlayersMask; delayed is passed through as given, e.g. 2 for
        // the bell and 0 for the boat message.
        var message = new AddNeutralMessage { skin = "Neutral", mask = new PlayersMask(), delayed = delayed };
        Set(message, typeof(AddNeutralMessage), "m_text", text);
        return message;
    }

    static CustomPunchline Tagged(this CustomPunchline line, string tag, bool inverse = false)
    {
        // Replaces any existing tags with a single one, hashed with Animator.StringToHash; "Tired"
        // is tagged with inverse = true.
        line.hashedTags = new[] { new Tag { hash = Animator.StringToHash(tag), inverse = inverse } };
        return line;
    }

    static CustomPunchline Counted(this CustomPunchline line, string counter, char symbol, int value)
    {
        // Replaces any existing counters with a single condition; "Keys" with '≥' and 1 means the
        // counter must be at least one.
        line.counters = new[] { new Counter { hash = Animator.StringToHash(counter), symbol = symbol, value = value } };
        return line;
    }

    /// <summary>
    /// The editor sets the private text fields the way the inspector would.
    /// </summary>
    static void Set(object target, Type type, string field, object value)
    {
        // GetField with NonPublic does not return private fields declared in base classes, so
        // callers pass the declaring type, e.g. Punchline for a CustomPunchline; a misspelled
        // field makes GetField return null and SetValue throw NullReferenceException.
        type.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }
}
