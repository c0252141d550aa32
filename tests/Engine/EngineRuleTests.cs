/*
 * Checks single engine rules in isolation: tags added, removed and banned per player mask, and
 * counter updates under each limit rule and comparison symbol. It also covers player masks on
 * choices and turns, priority with a maximum count, shuffling, restarting a delayed effect,
 * missing-file messages and mask texts. Most tests build Tags, Counters or EffectsQueue objects
 * directly; the rest write small stories through StoryFiles and open them.
 */
using NorviVo.Engine;
using System;
using System.Linq;
using Xunit;
using static Tests.Engine.StoryFiles;

namespace Tests.Engine
{
    /// <summary>
    /// Joins the serial Unity collection, since these tests rewrite the same files and singletons
    /// as the other classes.
    /// </summary>
    [Collection("Unity")]
    public class EngineRuleTests
    {
        /// <summary>
        /// Each op is a sign then a mask, where 1 is player 0, 2 is player 1 and 3 is both. Traced:
        /// "+3 -1" leaves only player 1, and "!2 +3" keeps player 1 false, so a ban outlasts a
        /// later add.
        /// </summary>
        [Theory]
        [InlineData("+3 -1", false, true)]
        [InlineData("+1 +2", true, true)]
        [InlineData("!2 +3", true, false)]
        [InlineData("+3 !1", false, true)]
        [InlineData("!1 +3 !2", false, false)]
        public void TagsPerPlayer(string ops, bool player0, bool player1)
        {
            var tags = new Tags();
            foreach (string op in ops.Split(' '))
            {
                var mask = new PlayersMask { value = int.Parse(op.Substring(1)) };
                // The final else bans for '!' and for any other leading character.
                if (op[0] == '+') tags.AddTag(H("t"), mask);
                else if (op[0] == '-') tags.RemoveTag(H("t"), mask);
                else tags.BanTag(H("t"), mask);
            }

            var tag = new Tag { hash = H("t") };
            var inverse = new Tag { hash = H("t"), inverse = true };
            // The inverse tag is expected to give the opposite answer for each player.
            Assert.Equal(new[] { player0, player1, !player0, !player1 },
                new[] { tags.ContainsTag(tag, 0), tags.ContainsTag(tag, 1), tags.ContainsTag(inverse, 0), tags.ContainsTag(inverse, 1) });
        }

        /// <summary>
        /// Arguments are start, limit rule, operator, operand, whether the operand names another
        /// counter, the expected result, then a symbol, a threshold and whether the result passes.
        /// Traced: 'n' leaves 10 + 5 = 15 above 9, 'c' caps 8 + 5 at 9, and 'l' wraps 9 + 1 to 0
        /// and 0 - 1 to 9. ÷ truncates 10 / 4 to 2. By counter, 10 + other's 3 gives 13, and the
        /// unknown symbol '?' fails even for 9 against 9.
        /// </summary>
        [Theory]
        [InlineData(10, 'n', '+', 5, false, 15, '=', 15, true)]
        [InlineData(10, 'n', '-', 5, false, 5, '>', 5, false)]
        [InlineData(10, 'n', '*', 3, false, 30, '>', 29, true)]
        [InlineData(10, 'n', '÷', 4, false, 2, '<', 2, false)]
        [InlineData(10, 'n', '=', 7, false, 7, '≥', 7, true)]
        [InlineData(10, 'n', '+', 0, true, 13, '≤', 12, false)]
        [InlineData(8, 'c', '+', 5, false, 9, '≤', 9, true)]
        [InlineData(9, 'l', '+', 1, false, 0, '=', 0, true)]
        [InlineData(0, 'l', '-', 1, false, 9, '?', 9, false)]
        public void CountersUpdateAndCompare(int start, char rule, char op, int operand, bool byCounter, int expected,
            char symbol, int threshold, bool passes)
        {
            var counters = new Counters();
            // other starts at 3; the byCounter row uses it as the operand.
            counters.AddCounter(H("other"), 3, false);
            // 0 and 9 are the bounds the 'c' and 'l' rows run into.
            counters.AddCounter(H("c"), start, false, rule, 0, 9);
            // When byCounter is true, the operand passed is the other counter's hash, not a
            // number.
            counters.UpdateCounter(H("c"), byCounter ? H("other") : operand, byCounter, op);

            int value;
            Assert.True(counters.GetCountervalue(H("c"), out value));
            Assert.Equal(expected, value);
            // CompareTo tests the given value against the counter's threshold: 30 > 29 passes, 13
            // ≤ 12 does not.
            Assert.Equal(passes, new Counter { symbol = symbol, value = threshold }.CompareTo(value));
        }

        [Fact]
        public void UnknownCounterIsCreatedWithTheValueAsIs()
        {
            var counters = new Counters();
            // An unknown counter is created with 4 as its value; '*' is not applied to anything.
            counters.UpdateCounter(H("new"), 4, false, '*');

            int value;
            Assert.True(counters.GetCountervalue(H("new"), out value));
            Assert.Equal(4, value);
            // A counter that was never made gives false, not an exception.
            Assert.False(counters.GetCountervalue(H("missing"), out value));
        }

        [Fact]
        public void MasksPickPlayersAndInputsSwitchTurns()
        {
            Settings("Protobuf");
            var first = Input("first", null, 3);
            first.mask = new PlayersMask { value = 1 };
            var second = Input("second");
            second.mask = new PlayersMask { value = 2 };
            // Two players; A leads to first and second, first leads to D, and D leads to second.
            // first is masked to player 0 (value 1), second to player 1 (value 2).
            Write("turns", "Protobuf", 2, Line("A", "Start", 1, 2), first, second, Line("D", null, 2));

            var story = Open("turns");
            story.Select(story.MoveNext()[0]);
            // It is player 0's turn, so only first is offered.
            Assert.Equal(new[] { "first" }, Texts(story.MoveNext()));
            // With this off, selecting the input first does not pass the turn, so player 0 keeps
            // it.
            story.switchPlayerNextTurn = false;
            story.Select(story.fictionObjects[1]);
            Assert.Equal(0, story.currentPlayer);
            story.Select(story.MoveNext()[0]);
            Assert.Equal(new[] { "second" }, Texts(story.MoveNext()));
            // By the time second is offered the turn has passed to player 1, and selecting second
            // hands it back to player 0.
            Assert.Equal(1, story.currentPlayer);
            story.Select(story.fictionObjects[2]);
            Assert.Equal(0, story.currentPlayer);

            // A choice for a player the story does not have is offered to no one.
            var ghost = Input("ghost");
            // Value 4 is bit 2, player 2, which a two-player story does not have.
            ghost.mask = new PlayersMask { value = 4 };
            Write("ghost", "Protobuf", 2, Line("A", "Start", 1), ghost);
            story = Open("ghost");
            story.Select(story.MoveNext()[0]);
            // Nothing is offered and the turn stays with player 0.
            Assert.Empty(story.MoveNext());
            Assert.Equal(0, story.currentPlayer);
        }

        [Fact]
        public void PriorityOrdersAndMaximumTrims()
        {
            Settings("Protobuf");
            // Priorities 1, 5 and 3, written in that order.
            var lines = new[] { 1, 5, 3 }.Select(p => { var l = Line("p" + p, "Start"); l.priority = (byte)p; return l; });
            Write("priority", "Protobuf", 1, lines.ToArray());

            // With a maximum of 2, the two highest priorities come highest first, and p1 is
            // dropped.
            Assert.Equal(new[] { "p5", "p3" }, Texts(Open("priority", 2).MoveNext()));
        }

        [Fact]
        public void ShufflingKeepsTheSetAndMovesEveryAnswer()
        {
            Settings("Protobuf");
            var names = new[] { "a", "b", "c", "d" };
            Write("shuffle", "Protobuf", 1, names.Select(n => Line(n, "Start")).ToArray());

            // Built without the randomize argument that Open passes as false. The asserts expect
            // the same four names with every one moved from its written place, which holds run
            // after run only if the shuffle never leaves an answer where it was.
            string[] shuffled = Texts(new Story("shuffle", 0, 9).MoveNext());
            Assert.Equal(names, shuffled.OrderBy(n => n));
            Assert.All(Enumerable.Range(0, 4), i => Assert.NotEqual(names[i], shuffled[i]));
        }

        [Fact]
        public void DelayedEffectAddedAgainRestarts()
        {
            var probe = new Probe { name = "again", delayed = 2 };
            var queue = new EffectsQueue();
            // No Settings call here, so played is cleared directly.
            Probe.played.Clear();
            queue.AddEffect(probe);
            queue.Update();
            // Re-adding after one Update restarts the wait at 2, so the Update that follows still
            // plays nothing and only the next one plays it.
            queue.AddEffect(probe);
            queue.Update();
            Assert.Empty(Probe.played);
            queue.Update();
            Assert.Equal(new[] { "again" }, Probe.played);
        }

        [Theory]
        [InlineData("missing", "File is missing : NorviVo/Files/missing/missing_infos.bytes")]
        [InlineData("nolang", "File is missing : NorviVo/Files/nolang/nolang.bytes")]
        public void MissingFileThrowsItsMessage(string story, string message)
        {
            Settings("Protobuf");
            Write("nolang", "Protobuf", 1, Line("x", "Start"));
            // Deletes the story's _0 object file but keeps its infos file, so "nolang" fails on
            // the second file, while "missing" has neither file and fails on infos.
            System.IO.File.Delete(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources/NorviVo/Files/nolang/nolang_0.bytes"));

            // Assert.Throws matches the exact type, so the engine must throw Exception itself, not
            // a subclass.
            Assert.Equal(message, Assert.Throws<Exception>(() => Open(story)).Message);
        }

        [Theory]
        [InlineData(-1, "All")]
        [InlineData(0, "None")]
        public void PlayersMaskTexts(int value, string text)
        {
            // Round-trips through Protobuf first, so value must survive serialization. -1 has
            // every bit set: "All", Everything and AffectPlayer(0); 0 gives "None" and Nothing.
            // Both rows expect AffectPlayer(-1) to be true.
            var mask = ProtoBuf.Serializer.DeepClone(new PlayersMask { value = value });
            Assert.Equal(text, mask.ToString());
            Assert.Equal(new[] { value == 0, value == -1, (value & 1) != 0, true },
                new[] { mask.Nothing(), mask.Everything(), mask.AffectPlayer(0), mask.AffectPlayer(-1) });
        }
    }
}
