/*
 * Helpers that put a game's files on disk. Settings writes Settings.bytes under Resources/NorviVo
 * in the test output folder, and Write writes one story's infos and object files in the chosen
 * serialization mode. Line, Input and Tags build the punchlines. Probe records each play of an
 * effect in a static list, and EchoResolver resolves echo tags in text. Tests call Settings, then
 * Write, then Open.
 */
using Helper.Utilities;
using NorviVo.Engine;
using NorviVo.Engine.Effects;
using ProtoBuf;
using ProtoBuf.Meta;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Tests.Engine
{
    /// <summary>An effect that records its plays.</summary>
    [Serializable, ProtoContract]
    public class Probe : Effect
    {
        /// <summary>
        /// Static and shared by every test; Settings with reset clears it, and tests that skip
        /// Settings clear it themselves.
        /// </summary>
        public static readonly List<string> played = new List<string>();

        /// <summary>
        /// ProtoMember(1) lets name survive a story written as Protobuf; [Serializable] covers
        /// NETBinary.
        /// </summary>
        [ProtoMember(1)] public string name { get; set; }

        protected override void Behavior()
        {
            base.Behavior();
            // Recorded after base.Behavior, so the entry comes after whatever the base effect
            // does.
            played.Add(name);
        }
    }

    /// <summary>Resolves «echo|a|b» to "a+b".</summary>
    public class EchoResolver : FictionMatchResolver
    {
        /// <summary>
        /// m_type holds the hash of "echo", made with the same Animator.StringToHash these files
        /// use for tag names.
        /// </summary>
        public EchoResolver() { m_type = Animator.StringToHash("echo"); }

        /// <summary>
        /// Drops the first two parameters; «echo|a|b» is expected to give "a+b".
        /// </summary>
        public override string Resolve(string[] parameters) => string.Join("+", parameters.Skip(2));
    }

    /// <summary>Writes settings and stories into the stand-in's Resources folder, as the game's files are.</summary>
    static class StoryFiles
    {
        static readonly string s_root = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources", "NorviVo");

        /// <summary>
        /// Same hash as Tags uses, so H("key") matches a tag written "key".
        /// </summary>
        public static int H(string s) => Animator.StringToHash(s);

        /// <summary>The settings file, its serialization mode then any more fields as name, value pairs.</summary>
        public static void Settings(string mode, bool reset = true, params object[] fields)
        {
            // With reset false, the player loop, the EngineSettings instance and played are left
            // as they are, and only the file is rewritten.
            if (reset)
            {
                UnityEngine.StandIn.PlayerLoop.Reset();
                // Cleared so the next read of EngineSettings.instance loads the file again.
                EngineSettings.m_instance = null;
                Probe.played.Clear();
            }
            var container = new EngineSettingsContainer();
            container.fields["Serialization Mode"] = mode;
            // Extra fields come in pairs of name then value; an odd count throws at fields[i + 1],
            // and a name that is not a string fails the cast.
            for (int i = 0; i < fields.Length; i += 2)
                container.fields[(string)fields[i]] = fields[i + 1];
            Directory.CreateDirectory(s_root);
            // Settings are written with DataManager whatever the mode.
            DataManager.SaveBinaryData(Path.Combine(s_root, "Settings.bytes"), container);
        }

        public static void Write(string story, string mode, short players, params FictionObject[] objs)
        {
            string dir = Path.Combine(s_root, "Files", story);
            Directory.CreateDirectory(dir);
            // story_infos.bytes holds the player count; story_0.bytes holds the objects.
            Save(Path.Combine(dir, story + "_infos.bytes"), mode, new Infos { players = players });
            // Any mode but "Protobuf" gets an ObjectsContainer, and Save still serializes with
            // Protobuf unless the mode is exactly "NETBinary".
            Save(Path.Combine(dir, story + "_0.bytes"), mode,
                mode == "Protobuf" ? (object)new FictionObjectsContainer(objs) : new ObjectsContainer(objs));
        }

        static void Save(string path, string mode, object data)
        {
            if (mode == "NETBinary")
            {
                DataManager.SaveBinaryData(path, data);
                return;
            }
            // Called before every Protobuf write, as the game tests also do before a Protobuf
            // DeepClone.
            ProtobufManager.Init();
            using (var file = File.Create(path))
            {
                RuntimeTypeModel.Default.Serialize(file, data);
            }
        }

        /// <summary>A punchline; tags like "Start !key" (! = inverse).</summary>
        public static Punchline Line(string text, string tags = null, params int[] children)
        {
            var line = new Punchline { children = children, hashedTags = Tags(tags) };
            // Set by reflection, since the field is not public; m_hasDynamicText turns on whenever
            // the text holds «, which the text-resolving test relies on.
            typeof(Punchline).GetField("m_text", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(line, text);
            typeof(Punchline).GetField("m_hasDynamicText", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(line, text.Contains("«"));
            return line;
        }

        public static Punchline Input(string text, string tags = null, params int[] children)
        {
            var line = Line(text, tags, children);
            // Flags the line as a player input.
            line.isPlayerInput = true;
            return line;
        }

        static Tag[] Tags(string tags)
        {
            // "!key" gives key's hash with inverse set, and null tags give null hashedTags. Two
            // spaces in a row yield an empty word, and t[0] then throws.
            return tags?.Split(' ').Select(t => new Tag { hash = Animator.StringToHash(t.TrimStart('!')), inverse = t[0] == '!' })
                .ToArray();
        }

        public static Story Open(string story, int max = 9, bool randomize = false)
        {
            // By default, max is 9 and randomize is false.
            return new Story(story, 0, max, randomize);
        }

        public static string[] Texts(IFictionObject[] objs)
        {
            // ToString is the text the story shows, resolved tags included.
            return objs.Select(o => o.ToString()).ToArray();
        }
    }
}
