/*
 * Runs a local practice match of a casino-style card game. The whole deck is dealt to the players,
 * who are split into two teams by alternating seats, and turns pass around the seats in order.
 * After every hand-card choice or table selection, the *Available events report which moves the
 * current player may make: trail, capture, build or duplicate build. Begin must be called first;
 * it subscribes to table selection and calls ChangePlayer, which advances the turn, ends a round
 * when the next player's hand is empty, and checks for a winner. Construct and Duplicate use the
 * weights stored by the most recent CheckConstruct and CheckDuplicate, so those checks must have
 * run on the current selection.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using CasinoCardGame.Data;
using CasinoCardGame.Data.Tables;
using CasinoCardGame.Logic.Cards;
using CasinoCardGame.Logic.Decks;
using CasinoCardGame.Logic.Pile;
using CasinoCardGame.Logic.Profiles;
using CasinoCardGame.Logic.Server;
using CasinoCardGame.Logic.Table;
using CasinoCardGame.Logic.Team;
using CasinoCardGame.View;
using UnityEngine;
using UnityLibrary.Additions;
using UnityLibrary.Extensions;
using UnityLibrary.Services;
using UnityLibrary.View;

namespace CasinoCardGame.Logic.GameModes
{
    sealed public class PracticeGameMode : IGameMode, IService
    {
        /// <summary>
        /// Each event starts with an empty handler, so raising it needs no null check even when
        /// nobody has subscribed.
        /// </summary>
        public event Action<GameOverResults, ITeam, PhraseId> GameIsOver = (_, __, ___) => { };
        public event Action RoundIsOver = () => { };
        public event Action<bool> TrailAvailable = _ => { };
        public event Action<bool> CaptureAvailable = _ => { };
        public event Action<bool> ConstructAvailable = _ => { };
        public event Action<bool> DuplicateAvailable = _ => { };
        public event Action<IGamePlayerProfile, IGamePlayerProfile, IEnumerable<IGamePlayerProfile>> PlayerChanged = (_, __, ___) => { };

        /// <summary>
        /// Holds exactly two teams, built in the constructor: index 0 is team "1" and index 1 is
        /// team "2".
        /// </summary>
        readonly List<ITeam> teams = new List<ITeam>();
        readonly List<IGamePlayerProfile> players = new List<IGamePlayerProfile>();
        readonly ITable table = new Table.Table();
        IGamePlayerProfile currentPlayer;
        /// <summary>
        /// Last player who captured; at round end the cards still on the table go to this player's
        /// pile, or to the current player if nobody captured.
        /// </summary>
        IGamePlayerProfile playerWithLastPile;
        /// <summary>
        /// Target weight found by CheckConstruct for the current selection, and later passed to
        /// MakeSingleBuild.
        /// </summary>
        int constructWeight;
        /// <summary>
        /// Largest weight among the selected card and cells, set by CheckDuplicate and passed to
        /// MakeMultipleBuild.
        /// </summary>
        int duplicateWeight;
        /// <summary>
        /// Turns taken since Begin. ChangePlayer increments it before each turn starts, so the
        /// first turn sees 1 and the second sees 2.
        /// </summary>
        int turnsCounter;

        public PracticeGameMode(IEnumerable<IGamePlayerProfile> players)
        {
            // Replaces the empty list from the field initializer with a copy, so later changes to
            // the caller's sequence do not affect seat order.
            this.players = players.ToList();
            var firstTeamPiles = new List<IPile>();
            var firstTeamPlayersIds = new List<string>();
            var secondTeamPiles = new List<IPile>();
            var secondTeamPlayersIds = new List<string>();

            // Even seats go to team "1" and odd seats to team "2". For example, with players A, B,
            // C and D, team "1" gets A and C and team "2" gets B and D, so teammates never sit
            // next to each other in turn order.
            for (int i = 0 ; i < this.players.Count ; ++ i)
            {
                if (i % 2 == 0)
                {
                    firstTeamPiles.Add(this.players[i].Pile);
                    firstTeamPlayersIds.Add(this.players[i].Id);
                }
                else
                {
                    secondTeamPiles.Add(this.players[i].Pile);
                    secondTeamPlayersIds.Add(this.players[i].Id);
                }
            }

            // The team names "1" and "2" are passed to the table as ownership tags for cards and
            // builds, and IsMine later checks them.
            teams.Add(new Team.Team("1", firstTeamPlayersIds, firstTeamPiles, new List<Texture2D>()));
            teams.Add(new Team.Team("2", secondTeamPlayersIds, secondTeamPiles, new List<Texture2D>()));
        }

        IEnumerable<ITeam> IGameMode.Teams => teams;

        void IGameMode.Begin()
        {
            // Unsubscribes before resubscribing further down, so calling Begin again does not
            // attach OnCellsSelected twice.
            table.CellsSelected -= OnCellsSelected;

            foreach (var team in teams)
            {
                team.Pile.ClearCards();
            }

            // Resets per-game state. The next ChangePlayer call raises turnsCounter to 1 for the
            // opening turn.
            turnsCounter = 0;
            playerWithLastPile = null;
            IDeck deck = new Deck();

            // Deals round-robin, one card per player in each pass, until the deck is empty.
            while (!deck.IsEmpty)
            {
                foreach (var player in players)
                {
                    var card = deck.Get();
                    player.Hand.Add(card);
                }
            }

            foreach (var player in players)
            {
                player.Hand.Sort();
                foreach (var card in player.Hand.Cards)
                {
                    // Lets every dealt card be selected.
                    card.SetSelectionPossibility(true);
                }
            }

            Singletone<Displayer>.Instance.DisplayViewerWithTarget(table as IViewerTarget);

            // Subscribes only after dealing and displaying, so selection checks never run on a
            // half-built state.
            table.CellsSelected += OnCellsSelected;
            // On the first Begin currentPlayer is null, so ChangePlayer starts with the first
            // player in the list.
            ChangePlayer();
        }

        void IGameMode.Trail()
        {
            // A trail puts the selected hand card on the table, tagged with the player's team
            // name, and then passes the turn.
            var card = currentPlayer.Hand.SelectedCard;

            if (card != null)
            {
                var team = teams.FirstOrDefault(t => t.Players.Any(p => p == currentPlayer.Id));
                table.Add(card, team.Name);
                currentPlayer.Hand.Remove(card);
                ChangePlayer();
            }
            else
            {
                Debug.LogError("PracticeGameMode: trail failed due to card in hand is null");
            }
        }

        void IGameMode.Capture()
        {
            var card = currentPlayer.Hand.SelectedCard;
            // Takes a snapshot of the selection, because the loop below removes those cells from
            // the table.
            var selectedCells = table.SelectedCells.ToList();

            if (selectedCells.Any() && card != null)
            {
                // Collects the captured cards before their cells are removed, because the cells'
                // contents are needed afterwards.
                var takeBackCards = selectedCells.SelectMany((cell) => cell.Cards).ToList();

                foreach (var selectedCell in selectedCells)
                {
                    table.Remove(selectedCell);
                }

                var team = teams.FirstOrDefault(t => t.Players.Any(p => p == currentPlayer.Id));

                // Runs when this capture has emptied the table and the team has already gathered
                // cards. The capturing card is still in the hand at this point, because it is
                // removed only further down.
                if (!table.Cells.Any() && team.Pile.Cards.Any())
                {
                    team.Pile.TableCleaning(currentPlayer.Hand.SelectedCard);
                }

                foreach (var takeBackCard in takeBackCards)
                {
                    currentPlayer.Pile.Add(takeBackCard);
                }

                // Remembered so the end-of-round sweep in ChangePlayer knows who captured last.
                playerWithLastPile = currentPlayer;
                // The captured table cards go into the pile first, followed by the capturing card.
                currentPlayer.Pile.Add(card);
                currentPlayer.Hand.Remove(card);
                ChangePlayer();
            }
            else
            {
                Debug.LogError("PracticeGameMode: capture failed due to card in hand is null");
            }
        }

        void IGameMode.Construct()
        {
            if (table.SelectedCells.Any() && currentPlayer.Hand.SelectedCard != null)
            {
                var team = teams.FirstOrDefault(t => t.Players.Any(p => p == currentPlayer.Id));
                // Builds using the weight from CheckConstruct. The third argument is the id of the
                // first other player on the current player's team, or null if the team has no
                // other player.
                table.MakeSingleBuild(currentPlayer.Hand.SelectedCard, constructWeight,
                    teams.FirstOrDefault(t => t.Players.Any(p => p == currentPlayer.Id)).Players
                        .FirstOrDefault(p => p != currentPlayer.Id), team.Name);
                currentPlayer.Hand.Remove(currentPlayer.Hand.SelectedCard);
                ChangePlayer();
            }
            else
            {
                Debug.LogError("PracticeGameMode: construct failed due to cards absence");
            }
        }

        void IGameMode.Duplicate()
        {
            if (table.SelectedCells.Any() && currentPlayer.Hand.SelectedCard != null)
            {
                var team = teams.FirstOrDefault(t => t.Players.Any(p => p == currentPlayer.Id));
                // duplicateWeight comes from the last CheckDuplicate call and is the largest
                // weight in the selection.
                table.MakeMultipleBuild(currentPlayer.Hand.SelectedCard, duplicateWeight, team.Name);
                currentPlayer.Hand.Remove(currentPlayer.Hand.SelectedCard);
                ChangePlayer();
            }
            else
            {
                Debug.LogError("PracticeGameMode: construct failed due to cards absence");
            }
        }

        void IGameMode.End()
        {
            // Detaches the selection handler and disconnects the ServerPlatform singleton.
            table.CellsSelected -= OnCellsSelected;

            Singletone<ServerPlatform>.Instance.Disconnect();
        }

        /// <summary>
        /// The service registers under the IGameMode interface, not under this concrete class.
        /// </summary>
        Type IService.ServiceType => typeof(IGameMode);

        /// <summary>
        /// Counts the cards among the selected table cells, plus the hand card, whose Parameters
        /// match an entry in CardsWithPoints. A null hand card is added to the list but skipped by
        /// the null check. For example, a selected cell holding one points card plus a points card
        /// in hand gives 2, and Check then disables all three moves.
        /// </summary>
        int CardsWithPointsCount(ITable table, ICard playerCard)
        {
            List<ICard> takeCards = new List<ICard>();
            foreach (var cards in table.SelectedCells.Select(c => c.Cards))
            {
                foreach (var card in cards)
                {
                    takeCards.Add(card);
                }
            }

            takeCards.Add(playerCard);

            int count = 0;

            if (takeCards.Count > 0)
            {
                for (int i = 0; i < takeCards.Count; ++i)
                {
                    var tc = takeCards[i];

                    if (tc != null && GameSettingsTable.CardsWithPoints.Any(p => p == tc.Parameters))
                    {
                        count++;
                    }
                }
            }

            return count;
        }

        void CheckCapture()
        {
            // Multiple builds can only be captured by a card of exactly their weight; this list is
            // checked in the condition below.
            var multipleBuildCells = table.SelectedCells.Where(selectedCell => selectedCell.MultipleBuild).ToList();

            // Capture is refused when: no card is selected; nothing on the table is selected; it
            // is the second turn of the game; any selected cell outweighs the card; a selected
            // single build has this player as its ForbiddenPlayerId; a selected multiple build
            // does not match the card's weight; or a selected cell is a single points card.
            if (currentPlayer.Hand.SelectedCard == null ||
                !table.SelectedCells.Any() ||
                turnsCounter == 2 ||
                table.SelectedCells.Any(cell => cell.Weight > currentPlayer.Hand.SelectedCard.Weight) ||
                table.SelectedCells.Any(cell => cell.SingleBuild && cell.ForbiddenPlayerId == currentPlayer.Id) ||
                multipleBuildCells.Any(cell => !(cell.Weight == currentPlayer.Hand.SelectedCard.Weight)) ||
                table.SelectedCells.Any(
                    cell =>
                        cell.Cards.Count() == 1 &&
                        GameSettingsTable.CardsWithPoints.Any(
                            card => card == cell.Cards.FirstOrDefault().Parameters )))
            {
                EventSender.SendEvent(CaptureAvailable, false);
                return;
            }

            // The selected weights must add up to a whole multiple of the card's weight. For
            // example, with a card of 10, cells of 4, 6 and 10 give 20, which passes, while cells
            // of 4 and 5 give 9, which fails.
            var selectedWeights = 0;

            foreach (var selectedCell in table.SelectedCells)
            {
                selectedWeights += selectedCell.Weight;
            }

            if (selectedWeights % currentPlayer.Hand.SelectedCard.Weight == 0)
            {
                // Splits the selected weights into groups greedily. In each pass, the first
                // addendum whose values can all be removed from the remaining weights is taken.
                // Remove drops one occurrence at a time, so an addendum of 5 and 5 needs two cells
                // of 5. There is no backtracking, so the order of the addendums decides which
                // groups are taken.
                List<List<int>> addendums =
                    Addendums.Find(currentPlayer.Hand.SelectedCard.Weight).ToList();
                var weights = table.SelectedCells.Select(c => c.Weight).ToList();
                while (weights.Any())
                {
                    var weightsCount = weights.Count;

                    foreach (var addendum in addendums)
                    {
                        var newWeights = weights.ToList();

                        foreach (var weight in addendum)
                        {
                            if (newWeights.Contains(weight))
                            {
                                newWeights.Remove(weight);
                            }
                            else
                            {
                                // Stops at the first value that is missing; the count check below
                                // then rejects this partial match.
                                break;
                            }
                        }

                        // The addendum fitted only if all of its values were removed; a partial
                        // match leaves newWeights longer than this.
                        if (newWeights.Count == weights.Count - addendum.Count)
                        {
                            weights = newWeights;
                            break;
                        }
                    }

                    // No addendum fitted in this pass, so the weights that are left cannot be
                    // grouped. Leaving the loop here keeps it from running forever.
                    if (weights.Count == weightsCount)
                    {
                        break;
                    }
                }

                // Capture is allowed only if every selected weight was used up. For example, if
                // Find(10) yields [10] and [4, 6], cells of 4, 6 and 10 are emptied in two passes.
                if (!weights.Any())
                {
                    EventSender.SendEvent(CaptureAvailable, true);
                    return;
                }
            }

            EventSender.SendEvent(CaptureAvailable, false);
        }

        void CheckConstruct()
        {
            // Construct is refused when no card is selected, nothing on the table is selected, or
            // the selection includes a multiple build.
            if (currentPlayer.Hand.SelectedCard == null ||
                !table.SelectedCells.Any() ||
                table.SelectedCells.Any(cell => cell.MultipleBuild))
            {
                EventSender.SendEvent(ConstructAvailable, false);
                return;
            }

            var team = teams.FirstOrDefault(t => t.Players.Any(p => p == currentPlayer.Id));

            if (team == null)
            {
                EventSender.SendEvent(ConstructAvailable, false);
                return;
            }

            // Every selected cell must belong to the current player's team according to
            // table.IsMine.
            foreach (var selectedCell in table.SelectedCells)
            {
                if (!table.IsMine(selectedCell, team.Name))
                {
                    EventSender.SendEvent(ConstructAvailable, false);
                    return;
                }
            }

            // Another card that stays in the hand must be able to claim the build, so the card
            // being played is removed from the candidates.
            var handCardsList = currentPlayer.Hand.Cards.ToList();
            handCardsList.Remove(currentPlayer.Hand.SelectedCard);

            // Tries each remaining hand card as the build's target and stops at the first one that
            // works. For example, with a cell of 3 on the table, a 4 being played and a 7 in hand,
            // 3 + 4 = 7 matches the 7.
            foreach (var card in handCardsList)
            {
                var selectedWeights = 0;

                foreach (var selectedCell in table.SelectedCells)
                {
                    selectedWeights += selectedCell.Weight;
                }

                selectedWeights += currentPlayer.Hand.SelectedCard.Weight;

                // The build total must equal the target card's weight exactly, so this is a single
                // group and not a multiple as in capture.
                if (selectedWeights == card.Weight)
                {
                    // Uses the same greedy grouping as CheckCapture, but adds the played card's
                    // weight to the weights being grouped.
                    List<List<int>> addendums = Addendums.Find(card.Weight).ToList();
                    var weights = table.SelectedCells.Select(c => c.Weight).ToList();
                    weights.Add(currentPlayer.Hand.SelectedCard.Weight);
                    while (weights.Any())
                    {
                        var weightsCount = weights.Count;

                        foreach (var addendum in addendums)
                        {
                            var newWeights = weights.ToList();

                            foreach (var weight in addendum)
                            {
                                if (newWeights.Contains(weight))
                                {
                                    newWeights.Remove(weight);
                                }
                                else
                                {
                                    break;
                                }
                            }

                            if (newWeights.Count == weights.Count - addendum.Count)
                            {
                                weights = newWeights;
                                break;
                            }
                        }

                        if (weights.Count == weightsCount)
                        {
                            break;
                        }
                    }

                    if (!weights.Any())
                    {
                        // Stores the matched target weight for Construct. It keeps its old value
                        // when the check fails.
                        constructWeight = card.Weight;
                        EventSender.SendEvent(ConstructAvailable, true);
                        return;
                    }
                }
            }

            EventSender.SendEvent(ConstructAvailable, false);
        }

        void CheckDuplicate()
        {
            // Duplicate is refused when no card is selected, nothing on the table is selected, or
            // the played card is a points card.
            if (currentPlayer.Hand.SelectedCard == null ||
                !table.SelectedCells.Any() ||
                GameSettingsTable.CardsWithPoints.Any(
                    c => c == currentPlayer.Hand.SelectedCard.Parameters))
            {
                EventSender.SendEvent(DuplicateAvailable, false);
                return;
            }

            var team = teams.FirstOrDefault(t => t.Players.Any(p => p == currentPlayer.Id));

            if (team == null)
            {
                EventSender.SendEvent(DuplicateAvailable, false);
                return;
            }

            foreach (var selectedCell in table.SelectedCells)
            {
                if (!table.IsMine(selectedCell, team.Name))
                {
                    EventSender.SendEvent(DuplicateAvailable, false);
                    return;
                }
            }

            // The target is the largest weight among the played card and the selected cells.
            duplicateWeight = currentPlayer.Hand.SelectedCard.Weight;
            var selectedWeights = 0;

            foreach (var selectedCell in table.SelectedCells)
            {
                selectedWeights += selectedCell.Weight;

                if (duplicateWeight < selectedCell.Weight)
                {
                    duplicateWeight = selectedCell.Weight;
                }
            }

            selectedWeights += currentPlayer.Hand.SelectedCard.Weight;

            // A selected multiple build can only be extended at its own weight; any other target
            // is rejected.
            if (table.SelectedCells.Any(cell => cell.MultipleBuild && !(cell.Weight == duplicateWeight)))
            {
                EventSender.SendEvent(DuplicateAvailable, false);
                return;
            }

            // The total must be larger than the target and a multiple of it, so there are at least
            // two groups. For example, playing a 5 on cells of 2 and 3 gives a target of 5 and a
            // total of 10, which can be grouped as 5 and 2 + 3 if Find(5) yields those addendums.
            if (selectedWeights > duplicateWeight && selectedWeights % duplicateWeight == 0)
            {
                List<List<int>> addendums = Addendums.Find(duplicateWeight).ToList();
                var weights = table.SelectedCells.Select(c => c.Weight).ToList();
                weights.Add(currentPlayer.Hand.SelectedCard.Weight);
                while (weights.Any())
                {
                    var weightsCount = weights.Count;

                    foreach (var addendum in addendums)
                    {
                        var newWeights = weights.ToList();

                        foreach (var weight in addendum)
                        {
                            if (newWeights.Contains(weight))
                            {
                                newWeights.Remove(weight);
                            }
                            else
                            {
                                break;
                            }
                        }

                        if (newWeights.Count == weights.Count - addendum.Count)
                        {
                            weights = newWeights;
                            break;
                        }
                    }

                    if (weights.Count == weightsCount)
                    {
                        break;
                    }
                }

                if (!weights.Any())
                {
                    EventSender.SendEvent(DuplicateAvailable, true);
                    return;
                }
            }

            EventSender.SendEvent(DuplicateAvailable, false);
        }

        /// <summary>
        /// Runs the three move checks, each of which raises its own event. Trail is not affected by
        /// this method.
        /// </summary>
        void Check()
        {
            // If more than one points card would be involved, for example one selected on the
            // table plus one in hand, capture, build and duplicate are all disabled without
            // running the detailed checks.
            if (CardsWithPointsCount(table, currentPlayer.Hand.SelectedCard) > 1)
            {
                EventSender.SendEvent(ConstructAvailable, false);
                EventSender.SendEvent(CaptureAvailable, false);
                EventSender.SendEvent(DuplicateAvailable, false);
                return;
            }

            CheckCapture();
            CheckConstruct();
            CheckDuplicate();
        }

        void OnCellsSelected()
        {
            Check();
        }

        /// <summary>
        /// Trail is allowed for any chosen card, except that on the opening turn of the game
        /// (turnsCounter 1) a points card cannot be trailed.
        /// </summary>
        void OnHandCardChosen(ICard card)
        {
            if (card != null &&
                (turnsCounter != 1 ||
                 !GameSettingsTable.CardsWithPoints.Any(c => c == card.Parameters)))
            {
                EventSender.SendEvent(TrailAvailable, true);
            }
            else
            {
                EventSender.SendEvent(TrailAvailable, false);
            }

            Check();
        }

        void OnPlayerStepTimerOver()
        {
            Debug.Log("PracticeGameMode: step time is over.");
            // When time runs out, the selected card is used if there is one; otherwise a random
            // card from the hand is used. The card is then trailed automatically.
            var cardInHand = currentPlayer.Hand.SelectedCard ?? currentPlayer.Hand.Cards.Random();

            // On the opening turn, picks again until the card is not a points card, following the
            // same rule as OnHandCardChosen.
            if (turnsCounter == 1)
            {
                while (GameSettingsTable.CardsWithPoints.Any(
                    card => card == cardInHand.Parameters))
                {
                    cardInHand = currentPlayer.Hand.Cards.Random();
                }
            }

            if (cardInHand != null)
            {
                var team = teams.FirstOrDefault(t => t.Players.Any(p => p == currentPlayer.Id));
                table.Add(cardInHand, team.Name);

                currentPlayer.Hand.Remove(cardInHand);
            }

            ChangePlayer();
        }

        void ChangePlayer()
        {
            // Counts the turn and turns all four moves off first, so nothing offered to the
            // previous player stays enabled.
            turnsCounter++;
            EventSender.SendEvent(TrailAvailable, false);
            EventSender.SendEvent(CaptureAvailable, false);
            EventSender.SendEvent(ConstructAvailable, false);
            EventSender.SendEvent(DuplicateAvailable, false);

            if (currentPlayer != null)
            {
                // Detaches the outgoing player's hand and timer handlers and stops the timer, so
                // that player's input or timeout cannot act on the next turn.
                currentPlayer.Hand.CardChosen -= OnHandCardChosen;
                currentPlayer.StepTimer.TimeOver -= OnPlayerStepTimerOver;
                currentPlayer.StepTimer.Stop();

                foreach (var team in teams)
                {
                    // Checks for a win in the middle of a round. If any team's pile has reached
                    // SCORE_TO_WIN, GameIsOver is raised and the method returns without passing
                    // the turn.
                    if (team.Pile.Score >= GameSettingsTable.SCORE_TO_WIN)
                    {
                        Debug.Log(string.Format("PracticeGameMode: game is over. Victor {0} collect {1} points.",
                            currentPlayer.Name,
                            currentPlayer.Pile.Score));
                        EventSender.SendEvent(GameIsOver, GameOverResults.Win, team, PhraseId.GameOverByPoints);

                        return;
                    }
                }
            }

            if (currentPlayer != null)
            {
                // Moves to the next seat. ElementAtOrDefault returns null past the end of the
                // list, and the null check below then wraps around to the first player.
                var currentPlayerIndex = players.IndexOf(currentPlayer) + 1;
                currentPlayer = players.ElementAtOrDefault(currentPlayerIndex);
            }

            if (currentPlayer == null)
            {
                currentPlayer = players.FirstOrDefault();
            }

            if (currentPlayer != null)
            {
                // Cards are dealt evenly and one card leaves a hand each turn, so the next player
                // having an empty hand marks the end of the round.
                if (!currentPlayer.Hand.Cards.Any())
                {
                    Debug.Log("PracticeGameMode: round is over.");

                    // Iterates over a copy, because each cell is removed inside the loop. Any
                    // cards left on the table go to the last player who captured.
                    foreach (var cell in table.Cells.ToList())
                    {
                        foreach (var card in cell.Cards)
                        {
                            if (playerWithLastPile == null)
                            {
                                currentPlayer.Pile.Add(card);
                            }
                            else
                            {
                                playerWithLastPile.Pile.Add(card);
                            }
                        }

                        table.Remove(cell);
                    }

                    // Each team pile finishes its round before the scores are compared for a
                    // winner.
                    foreach (var team in teams)
                    {
                        team.Pile.RoundOver();
                    }

                    foreach (var team in teams)
                    {
                        // Every team is scored first; a team at 21 or more ends the game when no
                        // other team has more.
                        if (team.Pile.Score >= GameSettingsTable.SCORE_TO_WIN && team.Pile.Score == teams.Max(t => t.Pile.Score))
                        {
                            Debug.Log(string.Format("PracticeGameMode: game is over. {0} has {1} points.",
                                team.Name,
                                team.Pile.Score));
                            EventSender.SendEvent(GameIsOver, GameOverResults.Win, team, PhraseId.GameOverByPoints);

                            break;
                        }
                        else
                        {
                            // RoundIsOver is raised only after the last team has been checked
                            // without a winner. For example, with both teams at 18, team "1"
                            // continues and team "2" raises RoundIsOver; with 22 against 25, team
                            // "2" wins.
                            if (team != teams.LastOrDefault())
                            {
                                continue;
                            }

                            Debug.Log("PracticeGameMode: no victor yet.");
                            EventSender.SendEvent(RoundIsOver);

                        }
                    }
                }
                else
                {
                    // Clears the previous player's table selection before handing control to the
                    // new player.
                    table.CleanSelectedCells();

                    // Only the current player's hand and timer are subscribed; these handlers are
                    // removed again at the start of the next ChangePlayer.
                    currentPlayer.Hand.CardChosen += OnHandCardChosen;
                    currentPlayer.StepTimer.TimeOver += OnPlayerStepTimerOver;
                    currentPlayer.StepTimer.Start();
                    // The new current player is passed as both of the first two arguments, and
                    // every other player is passed as the third.
                    EventSender.SendEvent(PlayerChanged, currentPlayer, currentPlayer,
                        players.Where(p => p != currentPlayer));
                }
            }
            else
            {
                Debug.LogError("PracticeGameMode: failed to change player due to invalid value of current player");
            }
        }
    }
}
