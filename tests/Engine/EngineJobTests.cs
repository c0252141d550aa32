/*
 * Runs whole stories from start to finish. Each test calls Settings to reset shared state and
 * write the settings file, then Write to put one story's infos and object files on disk, then Open
 * to build a Story. It then drives the story with MoveNext and Select. The asserts check the texts
 * offered, the player count and what Probe effects have recorded in their static list. Objects are
 * written in array order, and both child numbers and story.fictionObjects indices refer to that
 * order.
 */
using NorviVo.Engine;
using System;
using System.Xml;
using UnityEngine;
using Xunit;
using static Tests.Engine.StoryFiles;

namespace Tests.Engine
{
    /// <summary>
    /// xUnit never runs two tests of one collection at the same time. These tests share the files
    /// under Resources, the EngineSettings singleton and Probe.played, so they must not overlap.
    /// </summary>
    [Collection("Unity")]
    public class EngineJobTests
    {
        [Theory]
        [InlineData("Protobuf")]
        [InlineData("NETBinary")]
        public void E1_LoadsAndWalksAStory(string mode)
        {
            // Settings and Write take the same mode, so the files are written in the format the
            // engine is set to read.
            Settings(mode);
            // Tagged Start, so it is what the story offers first; children 1 and 2 are "Yes" and
            // "No", at those positions of the array passed to Write.
            var hello = Line("Hello", "Start", 1, 2);
            var yes = Input("Yes");
            yes.effects = new[] { new Probe { name = "yes" } };
            // The 2 is the player count stored in the infos file and read back as story.players.
            Write("walk", mode, 2, hello, yes, Input("No"));

            var story = Open("walk");
            Assert.Equal(2, story.players);
            Assert.Equal(new[] { "Hello" }, Texts(story.MoveNext()));
            story.Select(story.fictionObjects[0]);
            var answers = story.MoveNext();
            Assert.Equal(new[] { "Yes", "No" }, Texts(answers));
            // This Probe has no delayed value set, so selecting Yes plays it at once.
            story.Select(answers[0]);
            Assert.Equal(new[] { "yes" }, Probe.played);
        }

        [Fact]
        public void E2_TagsAndCountersDecideTheChoices()
        {
            Settings("Protobuf");
            var gold = Input("gold");
            // gold is offered only while counter gold passes ≥ 3.
            gold.counters = new[] { new Counter { hash = H("gold"), symbol = '≥', value = 3 } };
            var none = Input("none");
            // none asks for counter silver, which this story never creates; the asserts expect it
            // never to be offered.
            none.counters = new[] { new Counter { hash = H("silver") } };
            // Children 1 to 4 are key, nokey, gold and none; "!key" makes nokey's tag inverse, so
            // nokey is offered only while key is not held.
            Write("rules", "Protobuf", 1, Line("A", "Start", 1, 2, 3, 4), Input("key", "key"), Input("nokey", "!key"), gold, none);

            var story = Open("rules");
            story.AddCounter(H("gold"), 0, false);
            story.Select(story.MoveNext()[0]);
            // Gold is 0, below 3, and key is not held, so only nokey remains.
            Assert.Equal(new[] { "nokey" }, Texts(story.MoveNext()));
            story.AddTags(new[] { H("key") }, new PlayersMask());
            story.UpdateCounter(H("gold"), 5, false, '+');
            // Gold 0 + 5 = 5 passes ≥ 3 and key is now held, so key and gold are offered and nokey
            // drops out.
            Assert.Equal(new[] { "key", "gold" }, Texts(story.MoveNext()));
        }

        [Fact]
        public void E3_DelayedEffectWaitsForPlayerInputs()
        {
            Settings("Protobuf");
            var start = Input("start", "Start", 1);
            // delayed = 2 holds the Probe back after start is selected.
            start.effects = new[] { new Probe { name = "late", delayed = 2 } };
            // Chain: start → auto (not a player input) → one → two.
            Write("delay", "Protobuf", 1, start, Line("auto", null, 2), Input("one", null, 3), Input("two"));

            var story = Open("delay");
            story.Select(story.fictionObjects[0]);
            story.Select(story.fictionObjects[1]);
            story.Select(story.fictionObjects[2]);
            // After start, auto and one, the Probe still waits; selecting two releases it.
            Assert.Empty(Probe.played);
            story.Select(story.fictionObjects[3]);
            Assert.Equal(new[] { "late" }, Probe.played);
        }

        [Fact]
        public void E4_UsedObjectsSurviveLoadFile()
        {
            Settings("NETBinary");
            var once = Line("once", "Start");
            // An onlyOnce line, once used, is not offered again.
            once.onlyOnce = true;
            Write("first", "NETBinary", 1, once, Line("always", "Start"));
            Write("second", "NETBinary", 1, Line("other", "Start"));

            var story = Open("first");
            story.Select(story.fictionObjects[0]);
            story.LoadFile("second", 0);
            Assert.Equal(new[] { "other" }, Texts(story.MoveNext()));
            // Back in first, once is still marked used, so only always is offered: the used state
            // outlives a LoadFile into another story.
            story.LoadFile("first", 0);
            Assert.Equal(new[] { "always" }, Texts(story.MoveNext()));
        }

        [Fact]
        public void E5_TagsInTextAreResolved()
        {
            Settings("Protobuf");
            Write("text", "Protobuf", 1, Line("Hi «echo|a|b», «nobody|1»!", "Start"));

            // EchoResolver turns «echo|a|b» into a+b, while «nobody|1» is expected back unchanged,
            // guillemets included.
            Assert.Equal("Hi a+b, «nobody|1»!", Open("text").MoveNext()[0].ToString());
        }

        [Fact]
        public void E6_CodedWordShowsCodeUntilTranslated()
        {
            var doc = new XmlDocument();
            doc.LoadXml("<w><key>K</key><values><l><v>a</v><v>b</v></l><l><v>c</v><v>d</v><v>e</v></l></values></w>");
            // The constructor's second argument is what GetValue returns before any SetTraduction.
            var word = new CodedWord(doc.DocumentElement, "###", 1);

            Assert.Equal("K", word.key);
            Assert.Equal("###", word.GetValue());
            word.SetTraduction(9);
            // Per this assert, SetTraduction(9) yields "e", which appears only in the second <l>
            // list.
            Assert.Equal("e", word.GetValue());
        }

        [Fact]
        public void E7_ClonedMaskIsIndependent()
        {
            // 5 has bits 0 and 2 set; ToString names them one-based, as Player 1 and Player 3.
            var mask = new PlayersMask { value = 5 };
            var clone = (PlayersMask)mask.Clone();
            clone.value = 2;

            Assert.Equal("Player 1, Player 3", mask.ToString());
            // Bit 1 is set in the clone's 2 but not in the original's 5, so changing the clone
            // left the original untouched.
            Assert.True(clone.AffectPlayer(1) && !mask.AffectPlayer(1));
        }

        [Fact]
        public void E8_SettingsLoadOnceAndDebugKeepsStoriesOnce()
        {
            Settings("Protobuf");
            Write("debug", "Protobuf", 1, Line("x", "Start"));
            var settings = EngineSettings.instance;
            // With reset false, the settings file is rewritten as NETBinary but the loaded
            // instance is kept, so the file must not be read again.
            Settings("NETBinary", false);
            // The debug story was written as Protobuf, the mode the kept settings still name, so
            // Open can read it.
            var story = Open("debug");

            Assert.Same(settings, EngineSettings.instance);
            Assert.Equal("Protobuf", EngineSettings.instance.fields["Serialization Mode"]);
            // Using == null rather than Assert.Null lets UnityEngine.Object equality decide, so a
            // second EngineSettings that was destroyed counts as null.
            Assert.True(new GameObject().AddComponent<EngineSettings>() == null);
            NorviVoDebug.instance.AddStory(story);
            NorviVoDebug.instance.AddStory(story);
            // Adding the same story twice keeps a single entry.
            Assert.Single(NorviVoDebug.instance.stories);
        }
    }
}
