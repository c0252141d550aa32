/*
 * Plays the example's menu and game scenes through the console host, asserting on the text the
 * screen shows. Start resets the host, can plant a save first, loads a scene and settles it.
 * Choose, TapUntil and Click advance the story the way a player does, and Saved reads back the
 * binary save so the recorded path of choices can be checked. In that path, each of the player's
 * choices is followed by the bot's answer for the other side; G2 and G4 trace the pairs.
 */
using System;
using System.IO;
using System.Linq;
using Helper.Utilities;
using NorviVo.Template.Classic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;
using static Tests.Host;

namespace Tests.Play
{
    /// <summary>G1-G8: the example's menu and game scenes on the console host, played as a person plays them.</summary>
    [Collection("Unity")]
    public class PlayTests
    {
        /// <summary>
        /// Read again on each access, so it always gives the screen as of the latest frame.
        /// </summary>
        static string Screen => ConsoleHost.Screen();

        /// <summary>Opens the scene on a fresh stand-in holding only the given save.</summary>
        static void Start(string scene, GameData save = null)
        {
            // The host is reset before the save is written and the scene loaded, so the scene sees
            // only this save from its first frame.
            Reset();
            if (save != null)
                DataManager.SaveBinaryData(Save, save);
            SceneManager.LoadScene(scene);
            ConsoleHost.Settle();
        }

        /// <summary>Plays the choices in order, tapping on before each.</summary>
        static void Choose(params string[] choices)
        {
            foreach (string choice in choices)
            {
                // Each choice must be shown before it is clicked, so taps continue the dialogue up
                // to it; the choices are played in the order given.
                TapUntil(choice);
                Click(choice);
            }
        }

        /// <summary>Runs frames until the text shows.</summary>
        static void FramesUntil(string text)
        {
            // For text that arrives with time rather than taps: at most 3000 frames, then the
            // assert fails if the text never showed.
            for (int i = 0; i < 3000 && !Screen.Contains(text); i++)
                PlayerLoop.Frame();
            Assert.Contains(text, Screen);
        }

        static GameData Saved()
        {
            GameData data;
            DataManager.LoadBinaryData(Save, out data);
            return data;
        }

        [Fact]
        public void G1_NewGameShowsTheFirstLinesPacedThenTheChoices()
        {
            Start("OTC2");

            // A new game opens on its first background and lines; the choices wait behind taps,
            // and nothing is saved before a choice.
            Assert.Contains("[image: Night]", Screen);
            Assert.Contains("Night falls on the harbour. Benedict and Martin wait for the last boat.", Screen);
            Assert.True(Has(Tap));
            Assert.False(Has("Let's climb to the lighthouse."));
            TapUntil("Let's climb to the lighthouse.");
            Assert.True(Has("It's cold, Martin. Let's go in."));
            Assert.False(File.Exists(Save));
        }

        [Fact]
        public void G2_AChoiceShowsThePlayersMessageAndTheBotAnswers()
        {
            Start("OTC2");
            Choose("It's cold, Martin. Let's go in.");

            Assert.Contains("[image: Me]\nIt's cold, Martin. Let's go in.", Screen);
            // The bot answers for player 2 with the higher priority of 4 and 5.
            TapUntil("[image: Partner]\nLook, stairs up to the lamp!", false);
            Assert.Contains("An old keeper opens the door and unfolds a map.", Screen);
            // Path traced: the player's choice 2, then the bot's answer 5.
            Assert.Equal(new[] { 2, 5 }, Saved().path);
        }

        [Fact]
        public void G3_EffectsShowOnScreen()
        {
            Start("OTC2");
            Assert.Contains("[image: Night]", Screen);
            // A new background shows its caption over the hidden chat and waits for a tap.
            Click(Tap);
            Assert.Contains("[image: Harbour]", Screen);
            Assert.Contains("The harbour", Screen);
            Assert.DoesNotContain("Night falls", Screen);
            Click(Tap);
            Assert.Contains("[music: Waves]", Screen);
            Assert.DoesNotContain("The harbour", Screen);
            AudioSource[] music = GameObject.Find("Music").GetComponentsInChildren<AudioSource>();
            // The harbour's music loops.
            Assert.True(music.Single(s => s.clip.name == "Waves").loop);

            Click("Let's climb to the lighthouse.");
            Assert.Contains("[sound: Door]", Screen);
            TapUntil("The lighthouse", false);
            TapUntil("[image: Map]", false);
            Assert.Contains("[image: Keeper]", Screen);
            // The bell, delayed by two choices, rings after the partner's.
            TapUntil("[image: Info]\nA bell rings far away.", false);
            Assert.True(Screen.IndexOf("Look, stairs up to the lamp!") < Screen.IndexOf("A bell rings"));

            TapUntil("Let's climb to the lamp.");
            Click("Let's climb to the lamp.");
            TapUntil(Tap);
            // Sends the tap's option number as a raw command, and the ending lines are then waited
            // for frame by frame.
            ConsoleHost.Command(Number(Tap));
            FramesUntil("Far out at sea, a small boat fights the waves.");
            FramesUntil("Its captain sees a light on the cliff.");
            FramesUntil("[music: Fanfare]");
            for (int i = 0; i < 20; i++)
                PlayerLoop.Frame();
            // Twenty frames after the fanfare starts, every music source is at a middle volume, so
            // the music is still fading between tracks; the fanfare does not loop, and once
            // settled the waves music shows again.
            Assert.All(music, s => Assert.InRange(s.volume, 0.01f, 0.99f));
            Assert.False(music.Single(s => s.clip.name == "Fanfare").loop);
            ConsoleHost.Settle();
            Assert.Contains("[music: Waves]", Screen);
        }

        [Fact]
        public void G4_EnteringAgainReplaysTheSaveThenGoesOn()
        {
            Start("OTC2");
            Choose("It's cold, Martin. Let's go in.");
            TapUntil("Let's climb to the lamp.");
            // After one pair of choices the path is 2, 5. Re-entering from the menu replays its
            // images, music and messages, and the next pair extends it to 2, 5, 8, 11.
            Assert.Equal(new[] { 2, 5 }, Saved().path);

            Click("Menu");
            Click("Play");
            foreach (string shown in new[] { "[image: Lighthouse]", "[image: Keeper]", "[image: Map]", "[music: Waves]",
                "[image: Me]\nIt's cold, Martin. Let's go in.", "[image: Partner]\nLook, stairs up to the lamp!" })
                Assert.Contains(shown, Screen);
            Choose("Let's climb to the lamp.");
            Assert.Equal(new[] { 2, 5, 8, 11 }, Saved().path);
        }

        [Fact]
        public void G5_ADeadEndOffersTheLastCheckpoint()
        {
            Start("OTC2");
            Choose("It's cold, Martin. Let's go in.", "Let's go down to the cellar.");
            TapUntil("Back to the last checkpoint");
            Assert.Contains("The cellar door slams shut", Screen);
            // The dead end offers no tap, only the checkpoint, and its choice 7 is already saved
            // after 2, 5.
            Assert.False(Has(Tap));
            Assert.Equal(new[] { 2, 5, 7 }, Saved().path);

            Click("Back to the last checkpoint");
            Assert.Contains("[image: Lighthouse]", Screen);
            Assert.DoesNotContain("The cellar door slams shut", Screen);
            // The checkpoint's path, then the bot's answer again.
            Assert.Equal(new[] { 2, 5 }, Saved().path);
            TapUntil("Let's go down to the cellar.");
        }

        [Fact]
        public void G6_TheEndingFiresAfterATap()
        {
            Start("OTC2");
            Choose("It's cold, Martin. Let's go in.", "Let's climb to the lamp.", "We made it, Martin!");
            TapUntil("The end.", false);
            Assert.DoesNotContain("Thank you for playing.", Screen);

            // The closing text appears only after this tap, and no checkpoint is offered at the
            // end.
            Click(Tap);
            Assert.Contains("Thank you for playing.", Screen);
            Assert.False(Has("Back to the last checkpoint"));
        }

        [Fact]
        public void G7_MenuLanguageLinksSoundsAndSide()
        {
            Start("Menu");
            Assert.Contains("The Last Boat", Screen);
            Assert.Contains("[sound: Validation]", Click("Play"));
            Assert.True(Has("Benedict") && Has("Martin"), Screen);
            Assert.Contains("[sound: Cancel]", Click("Back"));

            // Option 2 of the language chooser switches the menu to French; the star marks the
            // current language, and choosing Anglais switches it back.
            ConsoleHost.Command(Number("choose:") + " 2");
            ConsoleHost.Settle();
            Assert.Contains("Langue :", Screen);
            Assert.True(Has("Jouer") && Has("choose: 1) Anglais, 2) Français *"), Screen);
            Click("Anglais");
            Assert.True(Has("Play") && Has("choose: 1) English, 2) French"), Screen);

            var output = new StringWriter();
            TextWriter console = Console.Out;
            // The link clicks print their OpenURL lines to the console, so it is captured here and
            // restored in finally, even if a click throws.
            Console.SetOut(output);
            try
            {
                Click("Rate the game");
                Click("Soundtrack");
            }
            finally
            {
                Console.SetOut(console);
            }
            Assert.Contains("OpenURL: https://example.com/last-boat/rate", output.ToString());
            Assert.Contains("OpenURL: https://example.com/last-boat/soundtrack", output.ToString());

            // With no save, Play asks for the side; Martin is player 2, so the bot plays player 1.
            Click("Play");
            Click("Martin");
            TapUntil("The map shows a cellar, Benedict.");
            Assert.Contains("[image: Partner]\nLet's climb to the lighthouse.", Screen);
        }

        /// <summary>A save of the old file is removed with its pop-up; a save of the story's is continued (MenuScript.LoadGame).</summary>
        [Theory]
        [InlineData("Prologue", false)]
        [InlineData("Sample", true)]
        public void G8_AnOutdatedSaveIsRemovedAtStart(string file, bool kept)
        {
            // A save with a path of one choice, naming the given file; only a save of the story's
            // own file is kept.
            var save = new GameData(1, 0, file);
            save.path.Add(2);
            Start("Menu", save);
            Assert.Equal(kept, File.Exists(Save));
            Assert.Equal(!kept, Screen.Contains("Your save was made by an older version of the game and has been removed."));

            // Dismissing the pop-up removes its message. Play then either continues the kept save
            // or, with no save, asks for the side.
            if (!kept)
                Assert.DoesNotContain("older version", Click("OK"));
            Assert.Equal(kept, Click("Play").Contains("[image: Me]\nIt's cold, Martin. Let's go in."));
            Assert.Equal(!kept, Screen.Contains("Play as:"));
        }
    }
}
