/*
 * Runs a casino card round against computer players. The constructor splits the ordered players
 * into two alternating teams, Begin deals a fresh deck and hands over the first turn, and
 * StartNewTurn rotates turns, ends rounds and decides when the game is over. On the local player's
 * turn, hand and table selection events drive CheckCapture, CheckConstruct and CheckDuplicate,
 * which raise the availability events; the IGameMode action methods then apply the chosen move. On
 * an AI turn, AIMove is given to the GameController and searches for a capture, then a single
 * build, then a multiple build, and otherwise trails. Build weights pass through shared fields: a
 * successful check or AI search stores constructWeight or duplicateWeight, and Construct or
 * Duplicate reads it, so the check or search must run before its action.
 */
using System.Collections.Generic;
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
using UnityEngine;
using UnityLibrary.Additions;
using UnityLibrary.Extensions;
using UnityLibrary.Services;
using UnityLibrary.View;
using Object = UnityEngine.Object;

namespace CasinoCardGame.Logic.GameModes
{
    /// <summary>
    /// Exposed as a service under IGameMode. The local player is the first profile passed in and
    /// the only one whose moves come from hand and table events; every other profile is moved by
    /// AIMove.
    /// </summary>
    public sealed class AIGameMode : IGameMode, IService
    {
        /// <summary>
        /// Holds exactly two teams in the same index order as scores. Index 0 holds the
        /// even-position players and index 1 the odd ones.
        /// </summary>
        private readonly List<ITeam> teams = new List<ITeam>();
        /// <summary>
        /// Sets the turn order; StartNewTurn steps through this list and wraps back to index 0.
        /// </summary>
        private readonly List<IGamePlayerProfile> players = new List<IGamePlayerProfile>();
        /// <summary>
        /// The local player, which is the first profile given, or null for an empty list. Only its
        /// cards are made selectable, and its team decides whether GameIsOver reports Win or Lose.
        /// </summary>
        private readonly IGamePlayerProfile player;
        /// <summary>
        /// Each team's pile score as recorded in Begin, stored by team index. At round end, a team
        /// whose score still equals its entry here ends the game.
        /// </summary>
        private List<int> scores = new List<int>();
        /// <summary>
        /// Whose turn it is. It is kept across Begin calls, so a later round starts with the player
        /// after the one who moved last.
        /// </summary>
        private IGamePlayerProfile currentPlayer;
        /// <summary>
        /// The most recent capturer; at round end this player collects every card still on the
        /// table.
        /// </summary>
        private IGamePlayerProfile playerWithLastPile;
        /// <summary>
        /// Found in the scene on the first AI turn and cached; used to schedule AIMove.
        /// </summary>
        private GameController gameController;
        /// <summary>
        /// The target weight of a single build. CheckConstruct or AIMove writes it, and Construct
        /// reads it.
        /// </summary>
        private int constructWeight;
        /// <summary>
        /// The target weight of a multiple build. CheckDuplicate or AIMove writes it, and Duplicate
        /// reads it.
        /// </summary>
        private int duplicateWeight;
        private readonly ITable table = new Table.Table();
        /// <summary>
        /// Counts the turns since Begin and is incremented at each turn start. A value of 1 is the
        /// round's first turn, where point cards cannot be trailed; a value of 2 is the second
        /// turn, where captures are refused.
        /// </summary>
        private int turnsCounter;

        /// <summary>
        /// Every event starts with an empty handler, so raising it never meets a null delegate. The
        /// arguments are the local player's result, the winning team and the phrase to show.
        /// </summary>
        public event System.Action<GameOverResults, ITeam, PhraseId> GameIsOver = (b, c, e) => { };

        public event System.Action RoundIsOver = () => { };

        public event System.Action<bool> TrailAvailable = (b) => { };

        public event System.Action<bool> CaptureAvailable = (b) => { };

        public event System.Action<bool> ConstructAvailable = (b) => { };

        public event System.Action<bool> DuplicateAvailable = (b) => { };

        /// <summary>
        /// The arguments are the new current player, the local player and all other players.
        /// </summary>
        public event System.Action<IGamePlayerProfile, IGamePlayerProfile, IEnumerable<IGamePlayerProfile>> PlayerChanged
            = (b, c, e) => { };

        /// <summary>
        /// Players alternate between teams by position. With four profiles, positions 0 and 2 form
        /// team "1" and positions 1 and 3 form team "2". Each team keeps its members' ids and
        /// piles.
        /// </summary>
        public AIGameMode(IEnumerable<IGamePlayerProfile> players)
        {
            this.players = players.ToList();
            player = this.players.FirstOrDefault();

            var firstTeamPiles = new List<IPile>();
            var firstTeamPlayersIds = new List<string>();
            var secondTeamPiles = new List<IPile>();
            var secondTeamPlayersIds = new List<string>();

            for (var i = 0; i < this.players.Count; i++)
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

            teams.Add(new Team.Team("1", firstTeamPlayersIds, firstTeamPiles, new List<Texture2D>()));
            teams.Add(new Team.Team("2", secondTeamPlayersIds, secondTeamPiles, new List<Texture2D>()));
        }

        IEnumerable<ITeam> IGameMode.Teams
        {
            get { return teams; }
        }

        /// <summary>
        /// Starts a round: it resets the team piles and recorded scores, deals the whole deck,
        /// shows the table and starts the first turn through StartNewTurn.
        /// </summary>
        void IGameMode.Begin()
        {
            // The handler is detached first, so repeated Begin calls leave only one handler
            // attached to the table.
            table.CellsSelected -= OnCellsSelected;

            scores.Clear();

            foreach (var team in teams)
            {
                team.Pile.ClearCards();
                // The score is read after the pile is cleared. This baseline is what StartNewTurn
                // compares against when the round ends.
                scores.Add(team.Pile.Score);
            }

            // Reset to 0 so that the StartNewTurn call below makes this turn number 1.
            turnsCounter = 0;

            IDeck deck = new Deck();

            // Deals round-robin, one card to each player per pass, until the deck reports that it
            // is empty.
            while (!deck.IsEmpty)
            {
                foreach (var gamePlayerProfile in players)
                {
                    ICard card = deck.Get();
                    gamePlayerProfile.Hand.Add(card);
                }
            }

            foreach (var gamePlayerProfile in players)
            {
                gamePlayerProfile.Hand.Sort();
                foreach (var card in gamePlayerProfile.Hand.Cards)
                {
                    // Every hand, including the AI hands, starts selectable; StartNewTurn then
                    // locks or unlocks the local player's cards on each turn.
                    card.SetSelectionPossibility(true);
                }
            }

            Singletone<Displayer>.Instance.DisplayViewerWithTarget(table as IViewerTarget);

            // Attached only after dealing and display, so no selection checks run while the round
            // is being set up.
            table.CellsSelected += OnCellsSelected;

            // On the first Begin, the last player becomes current, so StartNewTurn's advance wraps
            // to index 0 and the local player moves first. Later rounds continue from whoever
            // played last.
            currentPlayer = currentPlayer ?? players.LastOrDefault();
            // Sets the starting holder of the leftover table cards until somebody captures.
            playerWithLastPile = currentPlayer;
            StartNewTurn();
        }

        void IGameMode.Trail()
        {
            // Uses the current player's selected card; Trail logs an error and keeps the turn when
            // nothing is selected.
            Trail(currentPlayer.Hand.SelectedCard);
        }

        void IGameMode.Capture()
        {
            // The interface actions apply only on the local player's turn; otherwise they log an
            // error and change nothing. The table selection is passed as a list snapshot.
            if (currentPlayer == player)
            {
                Capture(currentPlayer.Hand.SelectedCard, table.SelectedCells.ToList());
            }
            else
            {
                Debug.LogError("AIGameMode: capture failed due to wrong player");
            }
        }

        void IGameMode.Construct()
        {
            if (currentPlayer == player)
            {
                Construct(currentPlayer.Hand.SelectedCard, table.SelectedCells.ToList());
            }
            else
            {
                Debug.LogError("AIGameMode: construct failed due to wrong player");
            }
        }

        void IGameMode.Duplicate()
        {
            if (currentPlayer == player)
            {
                Duplicate(currentPlayer.Hand.SelectedCard, table.SelectedCells.ToList());
            }
            else
            {
                Debug.LogError("AIGameMode: duplicate failed due to wrong player");
            }
        }

        void IGameMode.End()
        {
            table.CellsSelected -= OnCellsSelected;
            // Detaches the table handler and disconnects the server platform.
            Singletone<ServerPlatform>.Instance.Disconnect();
        }

        System.Type IService.ServiceType
        {
            // The key this instance is registered and looked up under.
            get { return typeof (IGameMode); }
        }

        /// <summary>
        /// Counts the point cards among all cards in the selected cells plus the given hand card,
        /// skipping a null hand card. For example, a selected single-card cell holding a point card
        /// plus a point card in hand gives 2. The table parameter shadows the field.
        /// </summary>
        private int CardsWithPointsCount(ITable table, ICard playerCard)
        {
            var cards = new List<ICard>();

            var cells = table.SelectedCells.Select(c => c.Cards).ToList();
            foreach (var cell in cells)
            {
                foreach (var card in cell)
                {
                    cards.Add(card);
                }
            }
            cards.Add(playerCard);

            var count = 0;

            if (cards.Count > 0)
            {
                foreach (var card in cards)
                {
                    // A card counts when its Parameters equal one of the entries in
                    // GameSettingsTable.CardsWithPoints.
                    if (card != null && GameSettingsTable.CardsWithPoints.Any(p => p == card.Parameters))
                    {
                        count++;
                    }
                }
            }

            return count;
        }

        /// <summary>
        /// Raises CaptureAvailable for the local player's selected card against the table
        /// selection. The selection's total weight must be a multiple of the card's weight and must
        /// split completely into groups listed by Addendums.Find.
        /// </summary>
        private void CheckCapture()
        {
            var multipleBuilds =
                table.SelectedCells.Where(selectedCell => selectedCell.MultipleBuild).ToList();
            // Refused when no card or no cell is chosen, on the round's second turn, when a cell
            // outweighs the card, when a selected single build is forbidden to the current player,
            // when a multiple build has another weight, or when a selected cell holds a lone point
            // card.
            if (player.Hand.SelectedCard == null
                || !table.SelectedCells.Any()
                || turnsCounter == 2
                || table.SelectedCells.Any(cell => cell.Weight > player.Hand.SelectedCard.Weight)
                || table.SelectedCells.Any(cell => cell.SingleBuild && cell.ForbiddenPlayerId == currentPlayer.Id)
                || multipleBuilds.Any(cell => cell.Weight != player.Hand.SelectedCard.Weight)
                || table.SelectedCells.Any(
                    cell =>
                        cell.Cards.Count() == 1
                        && GameSettingsTable.CardsWithPoints.Any(
                            card => card == cell.Cards.FirstOrDefault().Parameters)))
            {
                EventSender.SendEvent(CaptureAvailable, false);
                return;
            }

            // Example: a card of 5 with cells 2, 3 and 5 totals 10, which is a multiple of 5, so
            // the split below is tried. Cells 2 and 2 total 4 and are refused here.
            var selectedWeights = 0;
            foreach (var selectedCell in table.SelectedCells)
            {
                selectedWeights += selectedCell.Weight;
            }
            if (selectedWeights%player.Hand.SelectedCard.Weight == 0)
            {
                // Each pass takes the first group from Addendums.Find whose weights are all still
                // present, removes those weights and starts a new pass. A pass that removes
                // nothing ends the loop. The choice is greedy: the first group that fits is used
                // and never undone.
                var lists = Addendums.Find(player.Hand.SelectedCard.Weight).ToList();
                var weights = table.SelectedCells.Select(c => c.Weight).ToList();

                while (weights.Any())
                {
                    var weightsCount = weights.Count;
                    foreach (var list in lists)
                    {
                        var newWeights = weights.ToList();
                        foreach (var weight in list)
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
                        // The counts match only when the inner loop removed every weight in the
                        // group. A missing weight breaks early and leaves the count too high.
                        if (newWeights.Count == weights.Count() - list.Count)
                        {
                            weights = newWeights;
                            break;
                        }
                    }
                    // A full pass fitted no group, so the remaining weights cannot be used up.
                    if (weights.Count == weightsCount)
                    {
                        break;
                    }
                }
                // The move is offered only when every selected weight landed in some group.
                if (!weights.Any())
                {
                    EventSender.SendEvent(CaptureAvailable, true);
                    return;
                }
            }

            EventSender.SendEvent(CaptureAvailable, false);
        }

        /// <summary>
        /// Checks whether the local player's selected card, added to the selected cells, reaches
        /// the weight of another card still in the local hand, which could later capture the build.
        /// Selections that contain a multiple build are refused.
        /// </summary>
        private void CheckConstruct()
        {
            if (player.Hand.SelectedCard == null
                || !table.SelectedCells.Any()
                || table.SelectedCells.Any(cell => cell.MultipleBuild))
            {
                EventSender.SendEvent(ConstructAvailable, false);
                return;
            }

            // The selected card is removed from the candidate list so it cannot be its own target.
            // The remaining cards are tried in hand order, and the first one that fits wins.
            var cards = player.Hand.Cards.ToList();
            cards.Remove(player.Hand.SelectedCard);
            foreach (var card in cards)
            {
                var selectedWeights = 0;
                foreach (var selectedCell in table.SelectedCells)
                {
                    selectedWeights += selectedCell.Weight;
                }
                selectedWeights += player.Hand.SelectedCard.Weight;
                // Example: a selected 3 from the hand with a cell of 4 totals 7, so a 7 elsewhere
                // in the hand becomes the target, provided the split succeeds.
                if (selectedWeights == card.Weight)
                {
                    var lists = Addendums.Find(card.Weight).ToList();
                    var weights = table.SelectedCells.Select(c => c.Weight).ToList();
                    // The hand card's weight joins the cell weights in the split, so it must also
                    // fall into a group of the target.
                    weights.Add(player.Hand.SelectedCard.Weight);

                    while (weights.Any())
                    {
                        var weightsCount = weights.Count;
                        foreach (var list in lists)
                        {
                            var newWeights = weights.ToList();
                            foreach (var weight in list)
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
                            if (newWeights.Count == weights.Count() - list.Count)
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
                        // Stored for Construct, which builds to this weight.
                        constructWeight = card.Weight;
                        EventSender.SendEvent(ConstructAvailable, true);
                        return;
                    }
                }
            }
            EventSender.SendEvent(ConstructAvailable, false);
        }

        /// <summary>
        /// Checks whether the hand card and the selected cells split into two or more groups that
        /// all equal the heaviest weight among them. The result is stored in duplicateWeight for
        /// Duplicate.
        /// </summary>
        private void CheckDuplicate()
        {
            // Refused when no card or no cell is chosen, or when any selected cell holds a single
            // point card.
            if (player.Hand.SelectedCard == null
                || !table.SelectedCells.Any()
                || table.SelectedCells.Where(cell => cell.Cards.Count() == 1)
                    .Any(
                        cell =>
                            GameSettingsTable.CardsWithPoints.Any(
                                c => c == cell.Cards.FirstOrDefault().Parameters)))
            {
                EventSender.SendEvent(DuplicateAvailable, false);
                return;
            }

            // The target is the heaviest weight among the hand card and the selected cells.
            // Example: a card of 4 with cells 1 and 3 gives a target of 4 and a total of 8.
            duplicateWeight = player.Hand.SelectedCard.Weight;
            var selectedWeights = 0;
            foreach (var selectedCell in table.SelectedCells)
            {
                selectedWeights += selectedCell.Weight;
                if (duplicateWeight < selectedCell.Weight)
                {
                    duplicateWeight = selectedCell.Weight;
                }
            }
            selectedWeights += player.Hand.SelectedCard.Weight;
            // An existing multiple build can be joined only at its own weight.
            if (table.SelectedCells.Any(cell => cell.MultipleBuild && cell.Weight != duplicateWeight))
            {
                EventSender.SendEvent(DuplicateAvailable, false);
                return;
            }
            // The total must be larger than the target, so at least two groups form. For example,
            // a card of 4 with one cell of 4 totals 8, which qualifies.
            if (selectedWeights > duplicateWeight && selectedWeights%duplicateWeight == 0)
            {
                var lists = Addendums.Find(duplicateWeight).ToList();
                var weights = table.SelectedCells.Select(c => c.Weight).ToList();
                weights.Add(player.Hand.SelectedCard.Weight);

                while (weights.Any())
                {
                    var weightsCount = weights.Count;
                    foreach (var list in lists)
                    {
                        var newWeights = weights.ToList();
                        foreach (var weight in list)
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
                        if (newWeights.Count == weights.Count() - list.Count)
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
        /// More than one point card among the selection plus the hand card blocks capture,
        /// construct and duplicate. Otherwise each action is checked on its own, so several can be
        /// offered at the same time.
        /// </summary>
        private void Check()
        {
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

        /// <summary>
        /// Runs whenever the table reports a selection change, using the same checks as choosing a
        /// hand card.
        /// </summary>
        private void OnCellsSelected()
        {
            Check();
        }

        /// <summary>
        /// Attached only to the current player's hand by StartNewTurn. A call on another player's
        /// turn is logged, but trailing and the checks are still evaluated.
        /// </summary>
        private void OnHandCardChosen(ICard card)
        {
            if (!currentPlayer.Id.Equals(player.Id))
            {
                Debug.LogError(string.Format("AIGameMode: hand card chosen handler called for the wrong player. Id = '{0}'", currentPlayer.Id));
            }

            // Trailing is offered for any chosen card except a point card on the round's first
            // turn. A null card turns trailing off.
            if (card != null && (turnsCounter != 1 || !GameSettingsTable.CardsWithPoints.Any(c => c == card.Parameters)))
            {
                EventSender.SendEvent(TrailAvailable, true);
            }
            else
            {
                EventSender.SendEvent(TrailAvailable, false);
            }

            Check();
        }

        /// <summary>
        /// When the current player's step time runs out, a card is trailed for them: the selected
        /// card, otherwise a random hand card. On the first turn, random cards are drawn again
        /// until one is not a point card.
        /// </summary>
        private void OnPlayerStepTimerOver()
        {
            Debug.Log("AIGameMode: step time is over.");
            var cardInHand = currentPlayer.Hand.SelectedCard ?? currentPlayer.Hand.Cards.Random();
            if (turnsCounter == 1)
            {
                while (GameSettingsTable.CardsWithPoints.Any(card => card == cardInHand.Parameters))
                {
                    cardInHand = currentPlayer.Hand.Cards.Random();
                }
            }

            if (cardInHand != null)
            {
                var team = teams.FirstOrDefault(t => t.Players.Any(p => p == currentPlayer.Id));
                // Lays the card directly instead of going through Trail; the next turn starts
                // below either way.
                table.Add(cardInHand, team.Name);
                currentPlayer.Hand.Remove(cardInHand);
            }

            StartNewTurn();
        }

        /// <summary>
        /// Advances to the next player, ends the round when every hand is empty, and otherwise
        /// either unlocks the local player's cards or schedules AIMove. It also decides when the
        /// game is over.
        /// </summary>
        private void StartNewTurn()
        {
            turnsCounter++;
            // Every action is switched off at each turn start; the checks switch actions back on
            // as selections change.
            EventSender.SendEvent(TrailAvailable, false);
            EventSender.SendEvent(CaptureAvailable, false);
            EventSender.SendEvent(ConstructAvailable, false);
            EventSender.SendEvent(DuplicateAvailable, false);

            if (currentPlayer != null)
            {
                // The outgoing player's hand and timer handlers are removed before moving on, so
                // only the current player's events reach this mode.
                currentPlayer.Hand.CardChosen -= OnHandCardChosen;
                currentPlayer.StepTimer.TimeOver -= OnPlayerStepTimerOver;
                currentPlayer.StepTimer.Stop();
                var currentPlayerIndex = players.IndexOf(currentPlayer);
                // Wraps around: with three players, the index runs 0, 1, 2, 0.
                currentPlayerIndex = currentPlayerIndex + 1;
                if (currentPlayerIndex >= players.Count())
                {
                    currentPlayerIndex = 0;
                }

                currentPlayer = players.ElementAtOrDefault(currentPlayerIndex);
                currentPlayer.StepTimer.Start();
                currentPlayer.StepTimer.TimeOver += OnPlayerStepTimerOver;
                // Clears whatever the previous player left selected before the new player's hand
                // handler is attached.
                table.CleanSelectedCells();
                currentPlayer.Hand.CardChosen += OnHandCardChosen;
                EventSender.SendEvent(PlayerChanged, currentPlayer, player, players.Where(p => p != player));
            }

            // Round end: no player holds any card.
            if (players.All(p => !p.Hand.Cards.Any()))
            {
                Debug.Log("AIGameMode: round is over.");
                currentPlayer.StepTimer.Stop();
                // Iterates over a copy, so removing cells inside the loop does not change the
                // sequence being walked.
                foreach (var cell in table.Cells.ToList())
                {
                    foreach (var card in cell.Cards)
                    {
                        // playerWithLastPile is set in Begin and by Capture; the current player is
                        // only a fallback here.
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

                foreach (var team in teams)
                {
                    // Each team pile runs its end-of-round step before the scores are compared.
                    team.Pile.RoundOver();
                }

                EventSender.SendEvent(RoundIsOver);

                for (var i = 0; i < teams.Count; i++)
                {
                    var team = teams[i];

                    // A team whose score is unchanged since Begin ends the game at once, and the
                    // other team is passed as the winner. Example: scores of 5 and 8 at Begin and
                    // 5 and 12 now mean team "1" ends the game and team "2" wins.
                    if (team.Pile.Score != scores[i])
                    {
                        continue;
                    }

                    EventSender.SendEvent(
                        GameIsOver,
                        team.Players.Contains(player.Id) ? GameOverResults.Lose : GameOverResults.Win,
                        teams.FirstOrDefault(t => t != teams[i]),
                        PhraseId.GameOverByFullHouseClean);
                    return;
                }
            }
            else if (currentPlayer == player)
            {
                // The local player's turn: their cards become selectable, and nothing further
                // happens until an action or the timer ends the turn.
                foreach (var card in player.Hand.Cards)
                {
                    card.SetSelectionPossibility(true);
                }
            }
            else
            {
                // An AI turn: the local player's cards are locked first.
                foreach (var card in player.Hand.Cards)
                {
                    card.SetSelectionPossibility(false);
                }

                // A team at or above SCORE_TO_WIN ends the game before the AI moves; the first
                // such team in list order is reported.
                foreach (var team in teams.Where(team => team.Pile.Score >= GameSettingsTable.SCORE_TO_WIN))
                {
                    Debug.Log(string.Format("AIGameMode: game is over. {0} has {1} points.", team.Name,
                        team.Pile.Score));
                    EventSender.SendEvent(
                        GameIsOver, team.Players.Contains(player.Id) ? GameOverResults.Win : GameOverResults.Lose,
                        team, PhraseId.GameOverByPoints);
                    return;
                }

                if (gameController == null)
                {
                    gameController = Object.FindObjectOfType<GameController>();
                }
                if (gameController != null)
                {
                    // AIMove is not called directly; it is passed to the controller's Pause.
                    gameController.Pause(AIMove);
                }
            }

            // This checks again for a team that reached 21 after a round end or on the human's
            // turn; when both did at the round end, the higher score wins.
            foreach (var team in teams.Where(team => team.Pile.Score >= GameSettingsTable.SCORE_TO_WIN && team.Pile.Score == teams.Max(t => t.Pile.Score)))
            {
                Debug.Log(string.Format("AIGameMode: game is over. {0} has {1} points.", team.Name,
                    team.Pile.Score));
                EventSender.SendEvent(RoundIsOver);
                EventSender.SendEvent(
                    GameIsOver, team.Players.Contains(player.Id) ? GameOverResults.Win : GameOverResults.Lose,
                    team, PhraseId.GameOverByPoints);
                return;
            }
        }

        /// <summary>
        /// Chooses the AI's move in a fixed order: captures (skipped on the round's second turn),
        /// then single builds, then multiple builds, then a trail. Each branch that acts calls an
        /// action that ends in StartNewTurn and then returns. Many picks are random, so the same
        /// table can lead to different moves.
        /// </summary>
        private void AIMove()
        {
            if (turnsCounter != 2)
            {
                // Targets cells holding more than one card, at least one of them a point card,
                // that are not forbidden to this AI. These are captured first when a hand card
                // matches their weight.
                var pointCells = table.Cells.Where(cell => cell.Cards.Count() > 1
                                                           && cell.Cards.Any(
                                                               c =>
                                                                   GameSettingsTable.CardsWithPoints.Any(cp => cp == c.Parameters))
                                                           && cell.ForbiddenPlayerId != currentPlayer.Id);
                if (pointCells.Any())
                {
                    var pointCell = pointCells.Where(pc => currentPlayer.Hand.Cards.Any(c => c.Weight == pc.Weight)).Random();
                    if (pointCell != null)
                    {
                        // Every cell of that weight is taken together, including cells the filter
                        // above left out.
                        var selectedCells = table.Cells.Where(cell => cell.Weight == pointCell.Weight);
                        Capture(currentPlayer.Hand.Cards.Where(c => c.Weight == pointCell.Weight).Random(), selectedCells.ToList());
                        return;
                    }
                }

                // The number of random attempts is half the hand size rounded down, so a one-card
                // hand makes none here.
                for (var i = 0; i < currentPlayer.Hand.Cards.Count()/2; i++)
                {
                    var card = currentPlayer.Hand.Cards.Random();

                    // Cells of exactly the card's weight, which the card can take directly. This
                    // query is re-evaluated each time it is enumerated.
                    var selectedCells = table.Cells.Where(
                        c =>
                            c.Weight == card.Weight
                            && (c.Cards.Count() != 1
                                || !GameSettingsTable.CardsWithPoints.Any(
                                    cp => cp == c.Cards.FirstOrDefault().Parameters))
                            && c.ForbiddenPlayerId != currentPlayer.Id);
                    // Lighter cells that could combine toward the card's weight: not multiple
                    // builds, not forbidden and not lone point cards. The direct cells are
                    // appended to them.
                    var weights = table.Cells.Where(
                        c =>
                            c.Weight < card.Weight && !c.MultipleBuild
                            && c.ForbiddenPlayerId != currentPlayer.Id
                            && !(c.Cards.Count() == 1
                                 && GameSettingsTable.CardsWithPoints.Any(
                                     cp => cp == c.Cards.FirstOrDefault().Parameters)))
                        .ToList();
                    weights.AddRange(selectedCells);

                    // The bound is reread on each pass, so it shrinks as cells are dropped.
                    // Example: a 6 in hand with cells 2, 4, 5 and 6 totals 17, which is not a
                    // multiple of 6. If the 5 is dropped, the total of 12 goes on to the split.
                    for (var j = 0; j < weights.Count()/2; j++)
                    {
                        var weightsSum = 0;
                        foreach (var weight in weights)
                        {
                            weightsSum += weight.Weight;
                        }

                        // An empty list totals 0 and goes to the removal branch, which then stops
                        // the loop.
                        if (weightsSum > 0 && weightsSum%card.Weight == 0)
                        {
                            var lists = Addendums.Find(card.Weight).ToList();
                            var weightsList = weights.Select(c => c.Weight).ToList();

                            while (weightsList.Any())
                            {
                                var weightsListCount = weightsList.Count;
                                foreach (var list in lists)
                                {
                                    var newWeights = weightsList.ToList();
                                    foreach (var weight in list)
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
                                    if (newWeights.Count == weightsList.Count() - list.Count)
                                    {
                                        weightsList = newWeights;
                                        break;
                                    }
                                }
                                if (weightsList.Count == weightsListCount)
                                {
                                    break;
                                }
                            }
                            if (!weightsList.Any())
                            {
                                Capture(card, weights);
                                return;
                            }
                        }
                        else
                        {
                            // Only combining cells are dropped; direct cells are kept, and the
                            // search stops when nothing else remains.
                            var weightToDelete =
                                weights.Where(
                                    cell => selectedCells.All(c => c != cell))
                                    .Random();
                            if (weightToDelete != null)
                            {
                                weights.Remove(weightToDelete);
                            }
                            else
                            {
                                break;
                            }
                        }
                    }

                    // Fallback: capture only the cells whose weight equals the card's weight.
                    if (selectedCells.Any())
                    {
                        Capture(card, selectedCells.ToList());
                        return;
                    }
                }
            }

            // Shuffles a copy of the hand into playerCards, so the searches below try targets in
            // random order.
            var playerCards = new List<ICard>();
            var handCards = currentPlayer.Hand.Cards.ToList();
            while (handCards.Any())
            {
                var card = handCards.Random();
                playerCards.Add(card);
                handCards.Remove(card);
            }

            // Build search: each playerCard is a target that stays in hand, and another random
            // card is laid to reach its weight.
            foreach (var playerCard in playerCards)
            {
                for (var i = 0; i < currentPlayer.Hand.Cards.Count()/2; i++)
                {
                    var card = playerCards.Where(c => c != playerCard).Random();
                    // Candidates are cells lighter than the target that are not multiple builds.
                    var weights =
                        table.Cells.Where(
                            cell => !cell.MultipleBuild && cell.Weight < playerCard.Weight)
                            .ToList();
                    var playerTeam = teams.FirstOrDefault(t => t.Players.Any(p => p == currentPlayer.Id));

                    // If the current player belongs to no team, nothing is played and only
                    // CaptureAvailable is cleared.
                    if (playerTeam == null)
                    {
                        EventSender.SendEvent(CaptureAvailable, false);
                        return;
                    }

                    foreach (var cell in table.SelectedCells)
                    {
                        // Any cell in the table's current selection that table.IsMine rejects for
                        // this team ends AIMove without a move.
                        if (!table.IsMine(cell, playerTeam.Name))
                        {
                            EventSender.SendEvent(CaptureAvailable, false);
                            return;
                        }
                    }
                    // Each failed try removes one random cell, so the loop tries smaller subsets
                    // up to half of the original count, rounded up so that a lone cell is tried.
                    for (var m = 0; m < (weights.Count() + 1) / 2; m++)
                    {
                        var weightsSum = 0;
                        foreach (var weight in weights)
                        {
                            weightsSum += weight.Weight;
                        }

                        // Example: a target of 9 with a laid 2 and cells 3 and 4 gives 3 + 4 + 2 =
                        // 9, so if the split succeeds these cells and the 2 become a build of 9.
                        weightsSum += card.Weight;
                        if (weightsSum == playerCard.Weight)
                        {
                            var lists = Addendums.Find(playerCard.Weight).ToList();
                            var weightsList = weights.Select(c => c.Weight).ToList();
                            weightsList.Add(card.Weight);

                            while (weightsList.Any())
                            {
                                var weightsListCount = weightsList.Count;
                                foreach (var list in lists)
                                {
                                    var newWeights = weightsList.ToList();
                                    foreach (var weight in list)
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
                                    if (newWeights.Count == weightsList.Count() - list.Count)
                                    {
                                        weightsList = newWeights;
                                        break;
                                    }
                                }
                                if (weightsList.Count == weightsListCount)
                                {
                                    break;
                                }
                            }
                            if (!weightsList.Any())
                            {
                                // Set before Construct because Construct reads this field.
                                constructWeight = playerCard.Weight;
                                Construct(card, weights.ToList());
                                return;
                            }
                        }
                        else
                        {
                            // Unlike the capture search, any cell may be dropped here.
                            var weightToDelete = weights.Random();
                            if (weightToDelete != null)
                            {
                                weights.Remove(weightToDelete);
                            }
                            else
                            {
                                break;
                            }
                        }
                    }
                }
            }

            // Multiple-build search: the target is the heaviest weight among a random laid card
            // and all cells except lone point cards.
            foreach (var playerCard in playerCards)
            {
                for (var i = 0; i < currentPlayer.Hand.Cards.Count()/2; i++)
                {
                    var card = playerCards.Where(c => c != playerCard).Random();
                    var weights = table.Cells.Where(
                        c =>
                            !(c.Cards.Count() == 1
                              && GameSettingsTable.CardsWithPoints.Any(
                                  cp =>
                                      cp == c.Cards.FirstOrDefault().Parameters)))
                        .ToList();
                    var playerTeam = teams.FirstOrDefault(t => t.Players.Any(p => p == currentPlayer.Id));

                    if (playerTeam == null)
                    {
                        EventSender.SendEvent(CaptureAvailable, false);
                        return;
                    }

                    foreach (var cell in table.SelectedCells)
                    {
                        if (!table.IsMine(cell, playerTeam.Name))
                        {
                            EventSender.SendEvent(CaptureAvailable, false);
                            return;
                        }
                    }

                    duplicateWeight = card.Weight;
                    foreach (var selectedCell in weights)
                    {
                        if (duplicateWeight < selectedCell.Weight)
                        {
                            duplicateWeight = selectedCell.Weight;
                        }
                    }
                    // Cells already at the target can be grouped directly, but only when the laid
                    // card itself has the heaviest weight.
                    IEnumerable<ICell> selectedCells = new List<ICell>();
                    if (card.Weight == duplicateWeight)
                    {
                        selectedCells = table.Cells.Where(c => c.Weight == duplicateWeight
                                                               && !(c.Cards.Count() == 1
                                                                    && GameSettingsTable.CardsWithPoints.Any(
                                                                        cp =>
                                                                            cp ==
                                                                            c.Cards.FirstOrDefault()
                                                                                .Parameters)));
                    }
                    // Multiple builds at another weight cannot be joined.
                    weights.RemoveAll(cell => cell.MultipleBuild && cell.Weight != duplicateWeight);

                    for (var j = 0; j < weights.Count(); j++)
                    {
                        // Example: a laid 5 with cells 5, 2 and 3 gives a target of 5 and a total
                        // of 15, so three groups form if the split succeeds.
                        var selectedWeights = weights.Sum(c => c.Weight) + card.Weight;
                        if (selectedWeights > duplicateWeight && selectedWeights%duplicateWeight == 0)
                        {
                            var lists = Addendums.Find(duplicateWeight).ToList();
                            var weightsList = weights.Select(c => c.Weight).ToList();
                            weightsList.Add(card.Weight);

                            while (weightsList.Any())
                            {
                                var weightsListCount = weightsList.Count;
                                foreach (var list in lists)
                                {
                                    var newWeights = weightsList.ToList();
                                    foreach (var weight in list)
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
                                    if (newWeights.Count == weightsList.Count() - list.Count)
                                    {
                                        weightsList = newWeights;
                                        break;
                                    }
                                }
                                if (weightsList.Count == weightsListCount)
                                {
                                    break;
                                }
                            }
                            if (!weightsList.Any())
                            {
                                Duplicate(card, weights.ToList());
                                return;
                            }
                        }
                        else
                        {
                            // Cells equal to the target are kept; other cells are dropped at
                            // random.
                            var weightToDelete =
                                weights.Where(
                                    cell => selectedCells.All(c => c != cell))
                                    .Random();
                            if (weightToDelete != null)
                            {
                                weights.Remove(weightToDelete);
                            }
                            else
                            {
                                break;
                            }
                        }
                    }

                    // Fallback: a multiple build made from the laid card and the cells that
                    // already equal it.
                    if (selectedCells.Any())
                    {
                        Duplicate(card, selectedCells.ToList());
                        return;
                    }
                }
            }

            // Last resort: trail a random card without points, or any random card when every card
            // carries points.
            Trail(
                currentPlayer.Hand.Cards.Where(
                    c => GameSettingsTable.CardsWithPoints.All(p => p != c.Parameters)).Random() ??
                currentPlayer.Hand.Cards.Random());
        }

        /// <summary>
        /// Lays the card on the table, marked with the current player's team name, removes it from
        /// the hand and starts the next turn. A null card logs an error and keeps the turn.
        /// </summary>
        private void Trail(ICard card)
        {
            if (card != null)
            {
                var team = teams.FirstOrDefault(t => t.Players.Any(p => p == currentPlayer.Id));
                table.Add(card, team.Name);
                currentPlayer.Hand.Remove(card);
                StartNewTurn();
            }
            else
            {
                Debug.LogError("AIGameMode: trail failed due to card in hand is null");
            }
        }

        /// <summary>
        /// Moves the given cells' cards and the capturing card into the current player's pile,
        /// records that player as the last capturer and starts the next turn.
        /// </summary>
        private void Capture(ICard card, List<ICell> selectedCells)
        {
            if (selectedCells.Any() && card != null)
            {
                // The cards are collected before the cells leave the table, so the list is fixed
                // before the table changes.
                var selectedCards = selectedCells.SelectMany(cell => cell.Cards).ToList();

                foreach (var cell in selectedCells)
                {
                    table.Remove(cell);
                }

                var playerCurrentTeam = teams.FirstOrDefault(t => t.Players.Any(p => p == currentPlayer.Id));

                // Checked after the cells are removed but before this capture's cards reach the
                // player's pile. Emptying the table while the team pile already holds cards calls
                // TableCleaning with the capturing card.
                if (!table.Cells.Any() && playerCurrentTeam.Pile.Cards.Any())
                {
                    playerCurrentTeam.Pile.TableCleaning(card);
                }

                foreach (var selectedCard in selectedCards)
                {
                    currentPlayer.Pile.Add(selectedCard);
                }

                // At round end, any cards left on the table go to this player.
                playerWithLastPile = currentPlayer;

                currentPlayer.Pile.Add(card);
                currentPlayer.Hand.Remove(card);
                StartNewTurn();
            }
            else
            {
                Debug.LogError("AIGameMode: capture failed due to card in hand or selected cells is null");
            }
        }

        /// <summary>
        /// Turns the given cells and the laid card into a single build of constructWeight owned by
        /// the current team, removes the card from the hand and starts the next turn.
        /// </summary>
        private void Construct(ICard card, List<ICell> selectedCells)
        {
            if (selectedCells.Any() && card != null)
            {
                // MakeSingleBuild receives no cell list, so the AI's chosen cells are marked
                // selected first; the local player's cells are already selected through the table.
                if (currentPlayer != player)
                {
                    foreach (var cell in selectedCells)
                    {
                        cell.Select(true);
                    }
                }

                var playerCurrentTeam = teams.FirstOrDefault(t => t.Players.Any(p => p == currentPlayer.Id));

                // Passes constructWeight, the id of another player on the current team (null when
                // the team has only this player) and the team name.
                table.MakeSingleBuild(card, constructWeight,
                    teams.FirstOrDefault(t => t.Players.Any(p => p == currentPlayer.Id)).Players.FirstOrDefault(
                        p => p != currentPlayer.Id), playerCurrentTeam.Name);
                currentPlayer.Hand.Remove(card);
                StartNewTurn();
            }
            else
            {
                Debug.LogError("AIGameMode: construct failed due to cards absence");
            }
        }

        /// <summary>
        /// Turns the given cells and the laid card into a multiple build of duplicateWeight owned
        /// by the current team, removes the card from the hand and starts the next turn.
        /// </summary>
        private void Duplicate(ICard card, List<ICell> selectedCells)
        {
            if (selectedCells.Any() && card != null)
            {
                // As in Construct, the AI's cells are marked selected because MakeMultipleBuild
                // takes no cell list.
                if (currentPlayer != player)
                {
                    foreach (var cell in selectedCells)
                    {
                        cell.Select(true);
                    }
                }

                var playerCurrentTeam = teams.FirstOrDefault(t => t.Players.Any(p => p == currentPlayer.Id));

                // duplicateWeight comes from the CheckDuplicate or AIMove call that preceded this
                // one.
                table.MakeMultipleBuild(card, duplicateWeight, playerCurrentTeam.Name);
                currentPlayer.Hand.Remove(card);
                StartNewTurn();
            }
            else
            {
                Debug.LogError("AIGameMode: duplicate failed due to cards absence");
            }
        }
    }
}
