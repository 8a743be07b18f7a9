using System.Collections.Generic;
using System.Linq;
using CasinoCardGame.Logic.GameModes;
using CasinoCardGame.Logic.Profiles;
using CasinoCardGame.Logic.Table;
using Host;
using UnityEngine;
using Xunit;

namespace CasinoCardGame.Tests
{
    /// <summary>
    /// The game against the computer: seat 1 plays, seats 2 to 4 move after GameController's
    /// 3 second pause. Card ids as in <see cref="PracticeTests"/>.
    /// </summary>
    public sealed class AIGameTests : GameTest
    {
        private readonly List<IGamePlayerProfile> seats = PracticeTests.Seats();
        private ITable table;

        [Fact]
        public void SeatOneTrailsAndTheThreeComputerSeatsMoveInTurn()
        {
            Assert.True(Launcher.Launch());
            Click("Canvas/MainMenu/AIButton");
            var line = Screen.Look().First(l => l.StartsWith("Canvas/Player/Hand/")
                && !l.Contains("<Ace") && !l.Contains("<Two") && !l.Contains("<Ten"));
            Click(line.Substring(0, line.IndexOf(" <")));
            Click("Canvas/Moves/TrailButton");
            Assert.Equal(1, Moved());

            // While the computer plays, seat 1's cards cannot be chosen and its timer is hidden.
            Assert.Null(Screen.Click("Canvas/Player/Hand/Card(Clone)"));
            Assert.DoesNotContain(Screen.Look(), l => l.Contains(" green>"));
            Assert.False(Screen.Shown("Canvas/Player/Timer"));
            for (var seat = 1; seat <= 3; seat++)
            {
                Assert.True(Engine.RunUntil(() => PracticeTests.Count("Canvas/Opponent" + seat + "/Hand/") == 12, 4f));
                Assert.Equal(1 + seat, Moved());
            }

            Assert.Equal("Player 1", Screen.TextOf("Canvas/Player/Name"));
            Click("Canvas/Player/Hand/Card(Clone)");
            Assert.True(Screen.Shown("Canvas/Player/Timer"));
            Assert.Contains(Screen.Look(), l => l.StartsWith("Canvas/Player/Hand/Card(Clone) <") && l.Contains(" green>"));
        }

        [Fact]
        public void ComputerTakesAPointBuildItCanCapture()
        {
            Begin(new[] { 31, 27, 19 }, new[] { 15 }, new[] { 29 }, new[] { 30 });
            Play("Trail", 1, 31);
            Assert.True(Engine.RunUntil(() => table.Cells.Count() == 4, 12f));

            // Five and ace build the six seat 1 holds; seat 2 now holds a six, its only card.
            Play("Construct", 1, 27, 31);
            seats[1].Hand.Add(PracticeTests.NewCard(45));
            Assert.True(Engine.RunUntil(() => !seats[1].Hand.Cards.Any(), 4f));
            Assert.Equal(new[] { 31, 27, 45 }, PracticeTests.Ids(seats[1].Pile.Cards));
            Assert.DoesNotContain(table.Cells, c => c.Weight == 6);
        }

        [Fact]
        public void ComputerLeavesALighterBuildForbiddenToIt()
        {
            // Seat 1 builds 5 from the two of hearts, which seat 3 may not capture with its tens.
            Begin(new[] { 42, 31 }, new[] { 13 }, new[] { 10, 23 }, new[] { 30 });
            table.Add(PracticeTests.NewCard(28), "2");
            table.Add(PracticeTests.NewCard(18), "2");
            Play("Construct", 1, 42, 28);
            Assert.True(Engine.RunUntil(() => seats[2].Hand.Cards.Count() == 1, 8f));
            Assert.Empty(seats[2].Pile.Cards);
        }

        [Fact]
        public void ComputerDoublesAtTheHeaviestWeight()
        {
            // Seat 2 holds two fives: the seven, the two and a five make a double build of 7.
            Begin(new[] { 33, 39 }, new[] { 5, 18 }, new[] { 29 }, new[] { 30 });
            table.Add(PracticeTests.NewCard(41), "1");
            Play("Trail", 1, 33);
            Assert.True(Engine.RunUntil(() => seats[1].Hand.Cards.Count() == 1, 4f));
            Assert.Contains(table.Cells, c => c.MultipleBuild && c.Weight == 7 && c.Cards.Count() == 3);
        }

        [Fact]
        public void ComputerTrailsACardWithoutPointsWhenNothingElseFits()
        {
            Begin(new[] { 39, 38 }, new[] { 1, 14, 40, 2, 49, 20 }, new[] { 29 }, new[] { 30 });
            Play("Trail", 1, 39);
            Assert.True(Engine.RunUntil(() => seats[1].Hand.Cards.Count() == 5, 4f));
            Assert.Equal(new[] { 39, 20 }, PracticeTests.Ids(table.Cells.SelectMany(c => c.Cards)));
        }

        [Fact]
        public void TwentyOnePointsOnTheComputersSideAreADefeat()
        {
            table = PracticeTests.Begin(new AIGameMode(seats));
            PracticeTests.Score(seats[1].Pile, 21);
            Play("Trail", 1, PracticeTests.Plain(seats[0]));
            Assert.Equal("Defeat! 21 points reached. Team 2 wins with 21 points.", Screen.TextOf("Canvas/GameOver/Text"));

            // The game is over: the computer does not move.
            Engine.RunFor(4f);
            Assert.Equal(13, seats[1].Hand.Cards.Count());
        }

        [Fact]
        public void ARoundWhereATeamScoresNothingEndsTheGameByFullHouseClean()
        {
            Begin(new[] { 35, 49 }, new[] { 23 }, new[] { 29 }, new[] { 30 });
            Play("Trail", 1, 35);
            Assert.True(Engine.RunUntil(() => table.Cells.Count() == 4, 12f));

            // Seat 1 takes the ten of clubs with the ten of diamonds, then the leftovers.
            Play("Capture", 1, 49, 23);
            Assert.Equal(new[] { 23, 49, 35, 29, 30 }, PracticeTests.Ids(seats[0].Pile.Cards));
            Assert.True(Screen.Shown("Canvas/RoundOver"));
            Assert.Equal("Victory! Full house clean. Team 1 wins with 2 points.", Screen.TextOf("Canvas/GameOver/Text"));
        }

        [Fact]
        public void TheRoundEndRunsOnceWhileTheRoundWindowIsOpen()
        {
            Begin(new[] { 35, 49 }, new[] { 23 }, new[] { 29 }, new[] { 30 });
            PracticeTests.Score(seats[1].Pile, 1);
            Play("Trail", 1, 35);
            Assert.True(Engine.RunUntil(() => table.Cells.Count() == 4, 12f));

            var log = Logged(() =>
                {
                    Play("Capture", 1, 49, 23);
                    Engine.RunFor(70f);
                });
            Assert.Single(log.Split('\n'), line => line.Contains("AIGameMode: round is over."));
            Assert.True(Screen.Shown("Canvas/RoundOver"));
            Assert.False(Screen.Shown("Canvas/GameOver"));
        }

        /// <summary>
        /// Cards shown on the table and in the teams' piles.
        /// </summary>
        private static int Moved()
        {
            return PracticeTests.Count("Canvas/Table/") + PracticeTests.Count("Canvas/Team");
        }

        private void Begin(params int[][] hands)
        {
            table = PracticeTests.Begin(new AIGameMode(seats));
            PracticeTests.Deal(seats, hands);
        }

        private void Play(string move, int seat, int card, params int[] cells)
        {
            PracticeTests.Play(seats, table, move, seat, card, cells);
        }
    }
}
