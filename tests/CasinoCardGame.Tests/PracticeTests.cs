/*
 * Drives the practice mode end to end through the shared GameTest host. Each test either starts
 * from the main menu or registers a PracticeGameMode over four fixed seats, loads the Game scene
 * and replaces the dealt hands with chosen card ids. Moves go through Offered, which clears and
 * remakes the hand and cell selection and reads back which move buttons are shown. Play insists
 * that the move is offered, clicks it and runs one frame. The instance keeps the seats and the
 * table that Begin returns, so Begin must run before Offered or Play; internal static overloads
 * take both as arguments instead. Assertions read either the logic objects (piles, cells, team
 * piles) or the screen's text dump.
 */
using System.Collections.Generic;
using System.Linq;
using CasinoCardGame.Data;
using CasinoCardGame.Data.Records;
using CasinoCardGame.Logic.Cards;
using CasinoCardGame.Logic.GameModes;
using CasinoCardGame.Logic.Pile;
using CasinoCardGame.Logic.Profiles;
using CasinoCardGame.Logic.Table;
using CasinoCardGame.View.Gui.Viewers;
using Host;
using UnityEngine;
using UnityLibrary.Services;
using ValviLix.UnityDatabase;
using Xunit;

namespace CasinoCardGame.Tests
{
    /// <summary>
    /// The practice game: four seats on one device, the rules PracticeGameMode's checks decide,
    /// round end and game over. Card ids are the shipped cards table's: spades 1-13, clubs 14-26,
    /// hearts 27-39, diamonds 40-52, ace to king.
    /// </summary>
    public sealed class PracticeTests : GameTest
    {
        /// <summary>
        /// Fixed button order: Offered joins the shown buttons in this order, so every expected
        /// string lists its moves in it.
        /// </summary>
        private static readonly string[] Moves = { "Trail", "Capture", "Construct", "Duplicate" };

        /// <summary>
        /// Ids "1" to "4". As the tests read them, seats 1 and 3 score for Team 1 and seats 2 and 4
        /// for Team 2; xUnit builds a new instance per test, so each test gets fresh seats.
        /// </summary>
        private readonly List<IGamePlayerProfile> seats = Seats();
        /// <summary>
        /// Set only by the private Begin and null until then; Offered and Play select its cells.
        /// </summary>
        private ITable table;

        [Fact]
        public void PracticeDealsThirteenEachAndATrailPassesTheTurn()
        {
            Assert.True(Launcher.Launch());
            Click("Canvas/MainMenu/PracticeButton");
            Assert.Equal("Player 1", Screen.TextOf("Canvas/Player/Name"));
            Assert.Equal("Player 1's turn", Screen.TextOf("Canvas/QuickMessage/Text"));
            Assert.Equal("Team 2", Screen.TextOf("Canvas/Team2/Name"));
            // Each of the four shown seats lists 13 Card(Clone) entries right after the deal.
            Assert.All(new[] { "Player", "Opponent1", "Opponent2", "Opponent3" },
                seat => Assert.Equal(13, Count("Canvas/" + seat + "/Hand/")));
            // Each hand line maps to the position of the first CardRank name that appears as
            // "<NameOf", counted by TakeWhile in the enum's declared order.
            var ranks = System.Enum.GetNames(typeof(CardRank));
            var weights = Screen.Look().Where(l => l.StartsWith("Canvas/Player/Hand/"))
                .Select(l => ranks.TakeWhile(r => !l.Contains("<" + r + "Of")).Count()).ToList();
            // The shown hand must already be sorted by rank, lowest first.
            Assert.Equal(weights.OrderBy(w => w), weights);

            // Two cards without points (never 2, 10 or ace): choosing the second lets go the first.
            var plain = Screen.Look().Where(l => l.StartsWith("Canvas/Player/Hand/")
                && !l.Contains("<Ace") && !l.Contains("<Two") && !l.Contains("<Ten")).ToList();
            // Each button path is the line cut before " <"; picture is the text between the first
            // '<' and '>', the card's icon name before any selection mark.
            var first = plain[0].Substring(0, plain[0].IndexOf(" <"));
            var second = plain[1].Substring(0, plain[1].IndexOf(" <"));
            var picture = plain[1].Split('<', '>')[1];
            Click(first);
            Click(second);
            // Picking the second card removed the green mark from the first; only one hand card
            // stays chosen.
            Assert.DoesNotContain(Screen.Look(), l => l.StartsWith(first + " ") && l.Contains(" green>"));
            Assert.Contains(second + " <" + picture + " green> [button]", Screen.Look());
            // A lone hand card with no cell chosen offers the Trail button.
            Assert.Equal("Trail", Screen.TextOf("Canvas/Moves/TrailButton/Text"));

            Click("Canvas/Moves/TrailButton");
            // Player 1, who just trailed, is now shown as Opponent1 with 12 cards, and Player 2
            // takes the main seat.
            Assert.Equal("Player 2", Screen.TextOf("Canvas/Player/Name"));
            Assert.Equal(12, Count("Canvas/Opponent1/Hand/"));
            // The trailed card now sits in its own table cell with its green mark gone.
            Assert.Contains("Canvas/Table/Cell(Clone)/Cards/Card(Clone) <" + picture + "> [button]", Screen.Look());
            Assert.False(Screen.Shown("Canvas/Moves/TrailButton"));

            // Player 2 lets the step timer run out: a card of theirs is played for them.
            Engine.RunFor(30f);
            // The timer moved the turn on, and the table holds two cards: the trailed one and the
            // one played for Player 2.
            Assert.Equal("Player 3", Screen.TextOf("Canvas/Player/Name"));
            Assert.Equal(2, Count("Canvas/Table/"));
        }

        [Fact]
        public void FirstTurnTrailsNoPointCardAndSecondTurnCapturesNothing()
        {
            // Seat 1 holds the ace of spades and five of hearts, seat 2 the five of clubs and ten
            // of diamonds, seat 3 the five and ten of diamonds, and seat 4 the king of diamonds.
            Begin(new[] { 1, 31 }, new[] { 18, 49 }, new[] { 44, 36 }, new[] { 52 });

            // The ace is a point card, so on the first turn no move is offered for it.
            Assert.Equal("", Offered(1, 1));
            Assert.Equal("Trail", Offered(1, 31));
            Play("Trail", 1, 31);
            // Five of clubs on the five of hearts: Construct and Duplicate are offered, but
            // Capture is not on the second turn.
            Assert.Equal("Trail Construct Duplicate", Offered(2, 18, 31));

            // Choosing another card lets go the first; the turn's end clears the table selection.
            seats[1].Hand.Cards.Single(c => c.Id == 49).Select(true);
            // Selecting the ten of diamonds replaces the five of clubs as the chosen card, so
            // Trail plays the ten.
            Assert.Equal(49, seats[1].Hand.SelectedCard.Id);
            Assert.Null(Screen.Click("Canvas/Moves/TrailButton"));
            Assert.Empty(table.SelectedCells);

            // On the third turn a five on the five of hearts may be captured.
            Assert.Equal("Trail Capture Construct Duplicate", Offered(3, 44, 31));
            // A lone point card on the table is not captured.
            Assert.Equal("Trail Duplicate", Offered(3, 36, 49));
        }

        [Fact]
        public void CaptureTakesCellsGroupedToTheCardAndCountsATableCleaning()
        {
            // Three of hearts, three of clubs and two of hearts are trailed first; seat 1 keeps
            // the ten of diamonds and seat 3 the eight of hearts.
            Begin(new[] { 29, 49 }, new[] { 16, 47 }, new[] { 28, 34 }, new[] { 43, 23 });
            Play("Trail", 1, 29);
            Play("Trail", 2, 16);
            Play("Trail", 3, 28);

            // 3 + 3 + 2 is twice 4 but holds no group of 4.
            Assert.Equal("Trail", Offered(4, 43, 29, 16, 28));
            Play("Trail", 4, 23);

            // Ten of diamonds on the ten of clubs plus the three of hearts is only a trail; on the
            // ten alone it captures below.
            Assert.Equal("Trail", Offered(1, 49, 23, 29));
            Play("Capture", 1, 49, 23);
            // The pile lists the taken cell's card before the card that took it.
            Assert.Equal(new[] { 23, 49 }, Ids(seats[0].Pile.Cards));
            Play("Trail", 2, 47);

            // 3 + 3 + 2 and 8 make two 8s; the table is then empty while the team holds a point card.
            Assert.Equal("Trail Capture Duplicate", Offered(3, 34, 29, 16, 28, 47));
            // Eight of hearts takes 3 + 3 + 2 as one group and the trailed eight of diamonds as
            // another.
            Play("Capture", 3, 34, 29, 16, 28, 47);
            Assert.Equal(new[] { 29, 16, 28, 47, 34 }, Ids(seats[2].Pile.Cards));
            Assert.Empty(table.Cells);
            // The capture that emptied the table is recorded as Team 1's cleaning card and shown
            // in its pile.
            Assert.Equal(new[] { 34 }, Ids(Team(1).CleanCards));
            Assert.Contains(Screen.Look(), l => l.StartsWith("Canvas/Team1/Pile/")
                && l.EndsWith("<EightOfHearts> [button, not interactable]"));
        }

        [Fact]
        public void ConstructBuildsToAHeldCardThatTheTeammateMayNotCapture()
        {
            // Seats 1 and 3 keep sevens (hearts, clubs), seat 3 also holds the four of hearts, and
            // the table gets the three of hearts and the king of clubs.
            Begin(new[] { 29, 33 }, new[] { 26, 25 }, new[] { 30, 20 }, new[] { 52, 51 });
            Play("Trail", 1, 29);
            Play("Trail", 2, 26);

            // Seven of clubs on the three is only a trail; a build needs the played card plus the
            // cells to reach a held card.
            Assert.Equal("Trail", Offered(3, 20, 29));
            // With the king in the chosen cells, four plus three plus king matches no held card,
            // so only Trail remains.
            Assert.Equal("Trail", Offered(3, 30, 29, 26));
            Play("Construct", 3, 30, 29);
            var build = table.Cells.Single(c => c.SingleBuild);
            // Four plus three makes a build of 7, owned by team "1", which seat 1 (id "1") may not
            // take.
            Assert.Equal((7, "1", "1"), (build.Weight, build.ForbiddenPlayerId, build.TeamOwner));
            Assert.Equal(new[] { 29, 30 }, Ids(build.Cards));
            // The build's cell is the second table cell and shows its weight.
            Assert.Equal("7", Screen.TextOf("Canvas/Table/Cell(Clone)#2/Weight"));
            Play("Trail", 4, 52);

            // Seat 1 holds the seven of hearts but is the forbidden player, so Capture is not
            // offered on the build.
            Assert.Equal("Trail Duplicate", Offered(1, 33, 30));
            Play("Trail", 1, 33);
            Play("Trail", 2, 25);
            Assert.Equal("Trail Capture Duplicate", Offered(3, 20, 30));
            Play("Capture", 3, 20, 30);
            // Seat 3 takes the build with the seven of clubs; the build's cards come first, in the
            // order they were built.
            Assert.Equal(new[] { 29, 30, 20 }, Ids(seats[2].Pile.Cards));
        }

        [Fact]
        public void ChoosingTheOtherTeamsBuildTakesBuildAndDoubleBuildAway()
        {
            // Seat 2 builds the six of clubs onto the seven of clubs for 13 and holds the king of
            // spades, so the build belongs to Team 2.
            Begin(new[] { 20, 30, 44, 48 }, new[] { 19, 13 }, new[] { 27 }, new[] { 35 });
            Play("Trail", 1, 20);
            Play("Construct", 2, 19, 20);
            Play("Trail", 3, 27);
            Play("Trail", 4, 35);

            // Four of hearts on the ace of hearts can build 5 against the held five of diamonds.
            Assert.Equal("Trail Construct", Offered(1, 30, 27));
            // Adding the other team's build to the cells leaves only Trail, as does the
            // nine-on-nine case below.
            Assert.Equal("Trail", Offered(1, 30, 27, 20));
            Assert.Equal("Trail Capture Duplicate", Offered(1, 48, 35));
            Assert.Equal("Trail", Offered(1, 48, 35, 20));
        }

        [Fact]
        public void DuplicateMakesADoubleBuildCapturedOnlyAtItsWeight()
        {
            // Fives: hearts and spades for seat 1, clubs for seat 3, diamonds for seat 4; seat 1
            // also holds the ten of hearts.
            Begin(new[] { 31, 36, 5 }, new[] { 22, 21 }, new[] { 18 }, new[] { 44 });
            Play("Trail", 1, 31);
            Play("Trail", 2, 22);

            Assert.Equal("Trail Capture Duplicate", Offered(3, 18, 31));
            // Duplicate puts the five of clubs onto the five of hearts as a double build of weight
            // 5 for Team 1.
            Play("Duplicate", 3, 18, 31);
            var build = table.Cells.Single(c => c.MultipleBuild);
            Assert.Equal((5, "1"), (build.Weight, build.TeamOwner));
            // A double build's weight label ends with "*".
            Assert.Equal("5*", Screen.TextOf("Canvas/Table/Cell(Clone)#2/Weight"));
            Play("Trail", 4, 44);

            // Ten of hearts on the double build and the five of diamonds is only a trail, since 10
            // is not the build's weight.
            Assert.Equal("Trail", Offered(1, 36, 31, 44));
            Play("Capture", 1, 5, 31, 44);
            // Five of spades takes the double build and the five of diamonds, with the cells'
            // cards first.
            Assert.Equal(new[] { 31, 18, 44, 5 }, Ids(seats[0].Pile.Cards));
        }

        [Fact]
        public void RoundEndGivesTheLeftoversToTheLastCapturerAndANewRoundDeals()
        {
            // Each seat holds one card, so the round ends after four moves; seat 4's capture of
            // five on five is the round's last capture.
            Begin(new[] { 35 }, new[] { 31 }, new[] { 49 }, new[] { 18 });
            Play("Trail", 1, 35);
            Play("Trail", 2, 31);
            Play("Trail", 3, 49);
            Play("Capture", 4, 18, 31);

            // The leftover nine of hearts and ten of diamonds follow seat 4's captured pair into
            // its pile.
            Assert.Equal(new[] { 31, 18, 35, 49 }, Ids(seats[3].Pile.Cards));
            Assert.Empty(table.Cells);
            Assert.True(Screen.Shown("Canvas/RoundOver"));
            // Column order is Name, Cards, Spades, Ten, Two, Aces, Checks, Total; Team 2's 2 comes
            // from the ten of diamonds.
            Assert.Equal(new[] { "Team 1", "0", "0", "0", "0", "0", "0", "0" }, Column(1));
            Assert.Equal(new[] { "Team 2", "0", "0", "2", "0", "0", "0", "2" }, Column(2));

            Click("Canvas/RoundOver/NewRoundButton");
            Assert.False(Screen.Shown("Canvas/RoundOver"));
            Assert.All(seats, seat => Assert.Equal(13, seat.Hand.Cards.Count()));
            Assert.Equal(0, Count("Canvas/Table/"));
            // The new round empties Team 2's pile but keeps its score of 2.
            Assert.Equal((0, 2), (Team(2).Cards.Count(), Team(2).Score));
        }

        [Fact]
        public void ANewRoundGivesNoSpadesBonusForTheClearedPiles()
        {
            Begin(new[] { 35 }, new[] { 31 }, new[] { 49 }, new[] { 18 });
            // Puts the three to nine of spades (ids 3 to 9) into seat 4's pile before play.
            foreach (var id in Enumerable.Range(3, 7))
            {
                seats[3].Pile.Add(NewCard(id));
            }
            Play("Trail", 1, 35);
            Play("Trail", 2, 31);
            Play("Trail", 3, 49);
            Play("Capture", 4, 18, 31);
            var score = Team(2).Score;

            Click("Canvas/RoundOver/NewRoundButton");
            // The score read at the round end is unchanged by starting the next round.
            Assert.Equal(score, Team(2).Score);
        }

        [Fact]
        public void TwentyOnePointsWinAndTheMainMenuButtonFinishesTheGame()
        {
            // No hands given, so the dealt hands stay as dealt.
            Begin();
            Score(seats[1].Pile, 20);
            Play("Trail", 1, Plain(seats[0]));
            // Twenty points do not end the game; the check runs after a move.
            Assert.False(Screen.Shown("Canvas/GameOver"));

            Score(seats[1].Pile, 21);
            Play("Trail", 2, Plain(seats[1]));
            // Reaching 21 and making a move shows the victory text with the condition, team and
            // score.
            Assert.Equal("Victory! 21 points reached. Team 2 wins with 21 points.", Screen.TextOf("Canvas/GameOver/Text"));

            Assert.Null(Screen.Click("Canvas/GameOver/MainMenuButton"));
            // Waits up to five seconds of engine time for the main menu.
            Assert.True(Engine.RunUntil(Launcher.MenuShown, 5f));
            // Leaving the game replaces the registered mode with InvalidGameMode.
            Assert.IsType<InvalidGameMode>(Container.Get<IGameMode>());
        }

        [Fact]
        public void WhenBothTeamsPassTwentyOneAtTheRoundEndTheHigherScoreWins()
        {
            // Team 1's table cleaning gives it 21 at the round end; Team 2 takes the ten of
            // diamonds among the leftovers and has 22.
            Begin(new[] { 29, 49 }, new[] { 18, 43 }, new[] { 34, 19 }, new[] { 17, 20 });
            Score(seats[0].Pile, 20);
            Score(seats[1].Pile, 20);
            Play("Trail", 1, 29);
            Play("Trail", 2, 18);
            // Eight of hearts takes three plus five, emptying the table: Team 1's cleaning.
            Play("Capture", 3, 34, 29, 18);
            Play("Trail", 4, 17);
            Play("Trail", 1, 49);
            // Seat 2's four on four is the last capture, so the leftovers at the round end, ten of
            // diamonds included, go to Team 2.
            Play("Capture", 2, 43, 17);
            Play("Trail", 3, 19);
            Play("Trail", 4, 20);
            Assert.Equal("Victory! 21 points reached. Team 2 wins with 22 points.", Screen.TextOf("Canvas/GameOver/Text"));
        }

        [Fact]
        public void ALeftGameStopsItsTurnTimer()
        {
            Assert.True(Launcher.Launch());
            // Enters practice and leaves at once through the in-game menu button.
            Click("Canvas/MainMenu/PracticeButton", "Canvas/MainMenuButton");
            Assert.True(Launcher.MenuShown());
            // Seventy seconds of engine time pass without the step timer's log line, so the left
            // game's timer no longer fires.
            Assert.DoesNotContain("step time is over", Logged(() => Engine.RunFor(70f)));
        }

        internal static List<IGamePlayerProfile> Seats()
        {
            // Ids are "1" to "4" and names "Player 1" to "Player 4", in seat order.
            return Enumerable.Range(1, 4)
                .Select(i => (IGamePlayerProfile)new GamePlayerProfile(i.ToString(), "Player " + i)).ToList();
        }

        /// <summary>
        /// Launches, registers the mode for the seats as the menu's buttons do and loads Game,
        /// where GameController begins it; gives the table it shows.
        /// </summary>
        internal static ITable Begin(IGameMode mode)
        {
            Assert.True(Launcher.Launch());
            // Replaces any mode already registered, so the scene starts with this one.
            Container.AddOrReplace(mode);
            Application.LoadLevel(Scenes.Game);
            // One second of engine time lets the Game scene start the mode and deal.
            Engine.RunFor(1f);
            return Object.FindObjectOfType<TableViewer>().Target;
        }

        /// <summary>
        /// Replaces the dealt hands with new cards of these ids, seat by seat.
        /// </summary>
        internal static void Deal(List<IGamePlayerProfile> seats, int[][] hands)
        {
            // Only the first hands.Length seats are replaced; any later seats keep their dealt
            // cards.
            for (var i = 0; i < hands.Length; i++)
            {
                // The ToList copy lets Remove change the hand without iterating the collection
                // being changed.
                seats[i].Hand.Cards.ToList().ForEach(seats[i].Hand.Remove);
                hands[i].Select(NewCard).ToList().ForEach(seats[i].Hand.Add);
            }
        }

        internal static ICard NewCard(int id)
        {
            // The card is built from the shipped cards record with this id and marked selectable.
            ICard card = new Card(UDB.RuntimeInstance.GetRecord<CardsRecord>(id));
            card.SetSelectionPossibility(true);
            return card;
        }

        /// <summary>
        /// Raises the pile's kept score to the points with the point cards of earlier rounds
        /// (ten of diamonds 2, each ace and the two of spades 1), cleared round by round.
        /// </summary>
        internal static void Score(IPile pile, int points)
        {
            // Ten of diamonds, then the aces of spades, clubs, hearts and diamonds, then the two
            // of spades: 2 + 1 + 1 + 1 + 1 + 1 = 7 per set.
            int[] ids = { 49, 1, 14, 27, 40, 2 };
            // Starts at the pile's card count and clears before each new set so no card is added
            // twice. For 20 on an empty pile, two full sets give 14, then 49, 1, 14, 27 and 40
            // reach 20.
            for (var i = pile.Cards.Count(); pile.Score < points; i++)
            {
                if (i % ids.Length == 0)
                {
                    pile.ClearCards();
                }

                pile.Add(NewCard(ids[i % ids.Length]));
            }
        }

        /// <summary>
        /// A card of the hand that never scores (not a 2, 10 or ace).
        /// </summary>
        internal static int Plain(IGamePlayerProfile seat)
        {
            // Weight above 2 rules out aces and twos; First throws if the hand has no such card.
            return seat.Hand.Cards.First(c => c.Weight > 2 && c.Weight != 10).Id;
        }

        /// <summary>
        /// Chooses the seat's card and, after clearing the selection, the cells holding these
        /// cards; gives the move buttons then shown.
        /// </summary>
        internal static string Offered(List<IGamePlayerProfile> seats, ITable table, int seat, int card, int[] cells)
        {
            // Clears cells chosen by an earlier call so only the given ones count.
            table.CleanSelectedCells();
            seats[seat - 1].Hand.Cards.Single(c => c.Id == card).Select(true);
            foreach (var id in cells)
            {
                // Single throws unless exactly one cell holds the card id.
                table.Cells.Single(c => c.Cards.Any(k => k.Id == id)).Select(true);
            }

            // Empty string when no move button is shown.
            return string.Join(" ", Moves.Where(m => Screen.Shown("Canvas/Moves/" + m + "Button")));
        }

        internal static void Play(List<IGamePlayerProfile> seats, ITable table, string move, int seat, int card, int[] cells)
        {
            // Fails the test if the move is not among those offered.
            Assert.Contains(move, Offered(seats, table, seat, card, cells).Split(' '));
            Assert.Null(Screen.Click("Canvas/Moves/" + move + "Button"));
            // One frame runs before the next step reads the table.
            Engine.Frame();
        }

        internal static int[] Ids(IEnumerable<ICard> cards)
        {
            return cards.Select(c => c.Id).ToArray();
        }

        /// <summary>
        /// Shown cards whose path starts so (a hand, or "Canvas/Table/").
        /// </summary>
        internal static int Count(string prefix)
        {
            // Counts lines under the prefix that name a Card(Clone); for "Canvas/Table/" that
            // spans every cell.
            return Screen.Look().Count(l => l.StartsWith(prefix) && l.Contains("Card(Clone)"));
        }

        private void Begin(params int[][] hands)
        {
            table = Begin(new PracticeGameMode(seats));
            Deal(seats, hands);
        }

        private string Offered(int seat, int card, params int[] cells)
        {
            return Offered(seats, table, seat, card, cells);
        }

        private void Play(string move, int seat, int card, params int[] cells)
        {
            Play(seats, table, move, seat, card, cells);
        }

        private static IPile Team(int number)
        {
            // Team numbers count from 1 in the registered mode's team order.
            return Container.Get<IGameMode>().Teams.ElementAt(number - 1).Pile;
        }

        private static string[] Column(int number)
        {
            var column = "Canvas/RoundOver/Column" + number + "/";
            // Labels in the order of the RoundOver table rows that the tests expect.
            return new[] { "Name", "Cards", "Spades", "Ten", "Two", "Aces", "Checks", "Total" }
                .Select(label => Screen.TextOf(column + label)).ToArray();
        }
    }
}
