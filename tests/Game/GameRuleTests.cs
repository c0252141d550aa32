/*
 * Checks the Classic template. It covers how event handlers pace the next event after the last
 * one, and how the Queue plays events by time, by tap or at once during recovery. It also checks
 * what Protobuf round trips keep, when scene singletons are bound, and what music and character
 * keep across recoveries. The rest covers what offline saves and checkpoints write and how the
 * language is picked and changed. Frames are advanced by PlayerLoop.Frame, and Host.Persistent
 * gives the folder where save files land.
 */
using NorviVo.Engine;
using NorviVo.Engine.Effects;
using NorviVo.Template.Classic;
using NorviVo.Template.Classic.EventsHandlers;
using ProtoBuf;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;
using static Tests.Engine.StoryFiles;

namespace Tests.Game
{
    /// <summary>
    /// Same serial collection as the engine tests, since these also reset the shared settings and
    /// player loop.
    /// </summary>
    [Collection("Unity")]
    public class GameRuleTests
    {
        /// <summary>A fresh stand-in, with the settings these rules read.</summary>
        static void Settings()
        {
            // Languages in this order give the indices the language tests expect: English 0,
            // French 1, Chinese 2.
            Engine.StoryFiles.Settings("Protobuf", true, "Events Handler", typeof(DefaultEventsHandler),
                "Languages", new List<string> { "English", "French", "Chinese" });
        }

        /// <summary>
        /// Each row gives a handler type, the last event or events, the next event, and the
        /// expected mode and delay. With DefaultEventsHandler, AddSystemMessage after
        /// AfterChangeBackground waits 0.7 s by time, while NoWaitingAfterChangeBackgroundHandler
        /// gives 0. After None, LaunchEnding waits for input.
        /// </summary>
        [Theory]
        [InlineData(typeof(DefaultEventsHandler), "FlowAnimation", "AddSystemMessage", Queue.Mode.Time, 0f)]
        [InlineData(typeof(DefaultEventsHandler), "ChangeBackground", "AddPlayerMessage", Queue.Mode.Input, 0f)]
        [InlineData(typeof(NoWaitingAfterChangeBackgroundHandler), "ChangeBackground", "AddSystemMessage", Queue.Mode.Input, 0f)]
        [InlineData(typeof(DefaultEventsHandler), "AfterChangeBackground", "AddSystemMessage", Queue.Mode.Time, 0.7f)]
        [InlineData(typeof(NoWaitingAfterChangeBackgroundHandler), "AfterChangeBackground", "AddSystemMessage", Queue.Mode.Time, 0f)]
        [InlineData(typeof(NoWaitingAfterChangeBackgroundHandler), "PlayKinematic", "ShowButtons", Queue.Mode.Time, 0.7f)]
        [InlineData(typeof(DefaultEventsHandler), "AddSystemMessage PlaySound ChangeMusic", "AddSystemMessage", Queue.Mode.Input, 0f)]
        [InlineData(typeof(DefaultEventsHandler), "AddPlayerMessage", "ChangeBackground", Queue.Mode.Time, 0.7f)]
        [InlineData(typeof(DefaultEventsHandler), "None", "AddPlayerMessage", Queue.Mode.Time, 0f)]
        [InlineData(typeof(DefaultEventsHandler), "AddSystemMessage", "AddPlayerMessage", Queue.Mode.Time, 0.7f)]
        [InlineData(typeof(DefaultEventsHandler), "AddPicture", "ShowButtons", Queue.Mode.Input, 0f)]
        [InlineData(typeof(NoWaitingAfterChangeBackgroundHandler), "None", "ShowButtons", Queue.Mode.Time, 0.7f)]
        [InlineData(typeof(DefaultEventsHandler), "None", "LaunchEnding", Queue.Mode.Input, 0f)]
        [InlineData(typeof(NoWaitingAfterChangeBackgroundHandler), "None", "FlowAnimation", Queue.Mode.Input, 0f)]
        [InlineData(typeof(DefaultEventsHandler), "None", "ChangeMusic", Queue.Mode.Time, 0f)]
        public void HandlersPaceByLastAndNextEvent(Type type, string last, string next, Queue.Mode mode, float value)
        {
            var handler = (EventsHandler)Activator.CreateInstance(type);
            // Assigned word by word, in the order those events would have played.
            foreach (string hash in last.Split(' '))
                handler.lastEventHash = H(hash);

            float delay;
            // GetMode returns the mode and writes the delay to its out parameter.
            Assert.Equal(mode, handler.GetMode(new Queue.QueueObject(H(next), new object[0]), out delay));
            Assert.Equal(value, delay);
        }

        [Fact]
        public void QueuePlaysByTimeOrInputAndAtOnceInRecovery()
        {
            Settings();
            new GameObject("Background");
            new GameObject("Character");
            var queue = new GameObject("Queue").AddComponent<Queue>();
            var inputs = new List<bool>();
            // Records true when the queue starts waiting for a tap and false when the tap comes.
            queue.WaitForInput += inputs.Add;
            int endings = 0;
            var ending = new UnityEvent();
            ending.AddListener(() => endings++);
            var feedback = new GameObject("Feedback");
            // Kept inactive, so activeSelf turning true shows that ShowFeedback has played.
            feedback.SetActive(false);
            PlayerLoop.Frame();

            // Long after the last event, the first one plays on the next frame.
            queue.Add(H("None"));
            PlayerLoop.Frame();
            // An empty text means nothing is left queued.
            Assert.Equal(string.Empty, queue.ToString());

            queue.Add(H("LaunchEnding"), ending);
            // After None, LaunchEnding waits for input, as in the handler table, so 120 frames of
            // time alone never play it.
            for (int i = 0; i < 120; i++) PlayerLoop.Frame();
            Assert.Equal(0, endings);
            queue.PressInput();
            Assert.Equal(1, endings);
            // One wait began, then ended with the tap.
            Assert.Equal(new[] { true, false }, inputs);

            // Inserted into the queue that the tap emptied, the ending asks for the next tap.
            queue.Insert(H("LaunchEnding"), ending);
            // Insert raises WaitForInput(true) at once, without a frame passing.
            Assert.Equal(new[] { true, false, true }, inputs);
            queue.PressInput();
            Assert.Equal(2, endings);

            // After a Wait, the next event waits 0.7 s, and a tap does not skip it.
            queue.Add(H("Wait"));
            PlayerLoop.Frame();
            queue.Add(H("ShowFeedback"), feedback);
            for (int i = 0; i < 40; i++) PlayerLoop.Frame();
            // The tap comes 40 frames in, before the 0.7 s wait is over, and does not bring
            // ShowFeedback forward; four frames later it has played.
            queue.PressInput();
            Assert.False(feedback.activeSelf);
            for (int i = 0; i < 4; i++) PlayerLoop.Frame();
            Assert.True(feedback.activeSelf);

            // During recovery, Add plays the event at once: endings reaches 3 and the queue is
            // empty without any frame.
            queue.OnStartRecovery();
            queue.Add(H("LaunchEnding"), ending);
            Assert.Equal(3, endings);
            Assert.Equal(string.Empty, queue.ToString());
        }

        [Fact]
        public void LoadedLinesAndMessagesKeepWhatWasStored()
        {
            Settings();
            ProtobufManager.Init();
            // A botPriority of 0 must come back as 0 after a Protobuf round trip.
            Assert.Equal(0, Serializer.DeepClone(new CustomPunchline { botPriority = 0 }).botPriority);

            // A message stored without a mask reaches the queue, for every player.
            var queue = new GameObject("Queue").AddComponent<Queue>();
            // The mask is null on the round-tripped message, yet Initialize and Play still queue
            // it.
            var message = Serializer.DeepClone(new AddNeutralMessage { mask = null });
            message.Initialize(null, 0);
            message.Play();
            // Expected text is the AddSystemMessage hash followed by two " - " lines.
            Assert.Equal(H("AddSystemMessage") + "\n - \n - ", queue.ToString());
        }

        /// <summary>Reads a singleton in its Awake, before the scene's own instance of it has woken.</summary>
        public class EarlyReader : MonoBehaviour
        {
            /// <summary>
            /// Set before the component is added, since its Awake reads it.
            /// </summary>
            public static Type type;

            /// <summary>
            /// Reads the static instance property by reflection.
            /// </summary>
            void Awake() { type.GetProperty("instance").GetValue(null); }
        }

        [Theory]
        [InlineData(typeof(EngineSettings))]
        [InlineData(typeof(NorviVoDebug))]
        [InlineData(typeof(Language))]
        public void ASceneSingletonReadBeforeItsAwakeStays(Type type)
        {
            Settings();
            var scene = new GameObject("Scene");
            // Inactive, so neither component wakes until SetActive(true); EarlyReader is added
            // first so that its read comes before the singleton's own Awake.
            scene.SetActive(false);
            EarlyReader.type = type;
            scene.AddComponent<EarlyReader>();
            Component component = scene.AddComponent(type);
            scene.SetActive(true);

            // UnityEngine.Object equality: the scene's component was not destroyed as a duplicate
            // of an instance the early read created.
            Assert.True(component != null);
            // After both wake, the instance is the scene's own component.
            Assert.Same(component, type.GetProperty("instance").GetValue(null));
        }

        /// <summary>
        /// The game scene's music and character, after a recovery that changed them, changed again, then
        /// a recovery that did not.
        /// </summary>
        [Fact]
        public void ALaterRecoveryKeepsTheMusicAndImageChosenSince()
        {
            Host.Reset();
            SceneManager.LoadScene("OTC2");
            ConsoleHost.Settle();
            var music = UnityEngine.Object.FindObjectOfType<MusicManager>();
            var character = GameObject.Find("Character").GetComponent<BackgroundItem>();
            AudioSource[] sources = GameObject.Find("Music").GetComponentsInChildren<AudioSource>();
            // Runs 300 frames, then lists clips playing at a volume above 0.5, so a track fading
            // out is not counted.
            Func<string> heard = () =>
            {
                for (int i = 0; i < 300; i++)
                    PlayerLoop.Frame();
                return string.Join(" ", sources.Where(s => s.isPlaying && s.volume > 0.5f).Select(s => s.clip.name));
            };
            // Wraps the given changes between OnStartRecovery and OnEndRecovery on both music and
            // character.
            Action<Action> recovery = changes =>
            {
                music.OnStartRecovery();
                character.OnStartRecovery();
                changes();
                music.OnEndRecovery();
                character.OnEndRecovery();
            };

            music.Change("Musics/Waves", MusicManager.Mode.Loop);
            Assert.Equal("Waves", heard());
            recovery(() => { music.Change("Musics/Drone", MusicManager.Mode.Loop); character.Change("Characters/Keeper"); });
            // Changes made inside a recovery take effect once it ends.
            Assert.Equal("Drone", heard());

            music.Change("Musics/Fanfare", MusicManager.Mode.Loop);
            character.Change("Backgrounds/Cellar");
            // This empty recovery must keep Fanfare and Cellar, chosen after the earlier recovery,
            // instead of going back to what that recovery set.
            recovery(() => { });
            Assert.Equal("Fanfare", heard());
            Assert.Equal("Backgrounds/Cellar", character.last);
        }

        static GameData LoadSave()
        {
            // data stays null unless Load calls the callback before it returns.
            GameData data = null;
            new OfflineDataManager().Load(d => data = d);
            return data;
        }

        [Fact]
        public void OfflineSaveKeepsPathPlayerAndNames()
        {
            Settings();
            Host.Persistent();
            PlayerSettings.instance.Add("Player", 1);
            // Before any save, the Player setting is what comes back.
            Assert.Equal(1, LoadSave().player);

            // Player 0, story file "story".
            var manager = new OfflineDataManager(0, "story");
            PlayerSettings.instance.Add("Name1", "Ann");
            var errors = new List<string>();
            // Each Save reports once to the callback; both reports are expected to be null.
            manager.Save(3, errors.Add);
            manager.Save(5, errors.Add);

            Assert.Equal(new string[] { null, null }, errors);
            // GetPath gives the path held in memory, in save order.
            Assert.Equal(new[] { 3, 5 }, manager.GetPath());
            GameData saved = LoadSave();
            Assert.Equal(new List<int> { 3, 5 }, saved.path);
            // The save file's player wins over the Player setting.
            Assert.Equal(0, saved.player);
            Assert.Equal("story", saved.file);
            Assert.Equal("Ann", saved.additionalFields["Name1"]);
        }

        [Fact]
        public void CheckpointsCopyTheSaveAndDeleteClearsIt()
        {
            Settings();
            string dir = Host.Persistent();
            var manager = new OfflineDataManager(0, "story");
            manager.CreateCheckpoint("Early");
            // Before any Save, no checkpoint file is written.
            Assert.False(File.Exists(Path.Combine(dir, "Early.bytes")));

            manager.Save(3, e => { });
            manager.CreateCheckpoint("Checkpoint");
            manager.Save(7, e => { });
            manager.LoadCheckpoint("Checkpoint");
            // LoadCheckpoint puts the checkpoint copy back as the save file, whose path is [3],
            // while the path in memory is still [3, 7].
            Assert.Equal(new[] { 3, 7 }, manager.GetPath());
            Assert.Equal(new List<int> { 3 }, LoadSave().path);

            manager.RemoveLast();
            manager.RemoveLast();
            // Two calls empty the two-entry path; the third runs on an empty path and must not
            // throw.
            manager.RemoveLast();
            Assert.True(manager.IsEmpty());
            manager.Save(4, e => { });
            manager.DeleteSave();
            Assert.True(manager.IsEmpty());
            // DeleteSave both empties the manager and removes save.bytes.
            Assert.False(File.Exists(Path.Combine(dir, "save.bytes")));
        }

        [Theory]
        [InlineData("fr-FR", 1)]
        [InlineData("zh-CN", 2)]
        [InlineData("zh-TW", 2)]
        [InlineData("de-DE", -1)]
        public void LanguageStartsFromTheSystemLanguage(string culture, int index)
        {
            CultureInfo previous = Thread.CurrentThread.CurrentUICulture;
            // The culture is set before Settings and before Language.instance is first read.
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(culture);
            try
            {
                Settings();
                // zh-CN and zh-TW both map to Chinese at 2; German is not in the list, which gives
                // -1.
                Assert.Equal(index, Language.instance.index);
            }
            finally
            {
                // Restored in finally, so later tests see the previous culture even if an assert
                // fails.
                Thread.CurrentThread.CurrentUICulture = previous;
            }
        }

        [Fact]
        public void LanguageChangesOnlyToAnotherKnownLanguage()
        {
            Settings();
            Language language = Language.instance;
            // Set to 0 before subscribing, so only later changes are recorded.
            language.SetLanguage(0);
            var changes = new List<int>();
            language.OnChange += changes.Add;

            language.SetLanguage("French");
            language.SetLanguage(1);
            language.SetLanguage("Klingon");
            language.SetLanguage(2);

            // "French" fires 1, setting 1 again fires nothing, "Klingon" is unknown and ignored,
            // and 2 fires.
            Assert.Equal(new[] { 1, 2 }, changes);
            Assert.Equal("Chinese", language.lang);
            Assert.Equal(3, language.count);
            // Index 3, one past the end, and -1 both give an empty string.
            Assert.Equal(string.Empty, language.GetLanguageNameAt(3));
            Assert.Equal(string.Empty, language.GetLanguageNameAt(-1));
        }
    }
}
