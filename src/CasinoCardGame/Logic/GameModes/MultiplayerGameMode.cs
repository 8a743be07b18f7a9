/*
 * Runs the client side of a networked Casino card game over a server connection. Server messages
 * arrive in ConnectionOnOnMessage, which builds the two teams, deals hands, rebuilds the table,
 * tracks whose turn it is and reports round and game end through events. When the local player's
 * turn starts, StartTurn attaches hand-card and step-timer handlers. Selecting a card or table
 * cells then runs Check, which works out which of trail, capture, construct and duplicate are
 * legal and raises the matching Available events for the view. A move method changes the local
 * table, hand and pile, after which TurnOver sends the table and the played card to the server and
 * detaches the turn handlers. The paths share currentPlayer, turnsCounter, the computed build
 * weights and the gameOver flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CasinoCardGame.Data;
using CasinoCardGame.Data.Records;
using CasinoCardGame.Data.Tables;
using CasinoCardGame.Logic.Cards;
using CasinoCardGame.Logic.Pile;
using CasinoCardGame.Logic.Profiles;
using CasinoCardGame.Logic.Server;
using CasinoCardGame.Logic.Table;
using CasinoCardGame.Logic.Team;
using CasinoCardGame.Serialization;
using CasinoCardGame.View.Gui;
using CasinoCardGame.View.Gui.Windows;
using CasinoCardGameServer.Serialization;
using ValviLix.UnityDatabase;
using PlayerIOClient;
using UnityEngine;
using UnityEngine.UI;
using UnityLibrary.Additions;
using UnityLibrary.Extensions;
using UnityLibrary.Services;
using UnityLibrary.View;

namespace CasinoCardGame.Logic.GameModes
{
    /// <summary>
    /// Registered as a service under IGameMode, so lookups for the game mode interface resolve to
    /// this multiplayer implementation.
    /// </summary>
    public sealed class MultiplayerGameMode : IGameMode, IService
    {
        #region Fields

        /// <summary>
        /// Filled on TeamsCreated with team "1" at index 0 and team "2" at index 1. GameOver
        /// indexes this list by the server's team number, so this order must match the server's
        /// numbering.
        /// </summary>
        readonly List<ITeam> teams = new List<ITeam>();
        /// <summary>
        /// Every other seat created on TeamsCreated. Later messages find opponents here by id, and
        /// an unknown id is logged or skipped.
        /// </summary>
        public readonly List<IGamePlayerProfile> opponents = new List<IGamePlayerProfile>();
        /// <summary>
        /// Local copy of the table. It is rebuilt wholesale on TableChanged and sent in full by
        /// TurnOver.
        /// </summary>
        readonly ITable table = new Table.Table();

        ChatWindow chatWindow;
        /// <summary>
        /// The local player's team, chosen from the parsed team number. Capture uses its pile, and
        /// Construct takes the forbidden player from it.
        /// </summary>
        ITeam playersTeam;

        readonly IGamePlayerProfile player;
        readonly Connection connection;
        /// <summary>
        /// Whose turn it is, set on each PlayerChanged. It is null before the first PlayerChanged
        /// and stays null when the id matches no profile.
        /// </summary>
        IGamePlayerProfile currentPlayer;
        StickerLogic stickerLogic;

        /// <summary>
        /// Counts PlayerChanged messages since Begin. A value of 1 blocks trailing point cards and
        /// steers the timer away from them; a value of 2 blocks capture.
        /// </summary>
        int turnsCounter;
        /// <summary>
        /// Set by CheckConstruct only when a build is possible and read by Construct, so Construct
        /// relies on CheckConstruct having run for the current selection.
        /// </summary>
        int constructWeight;
        /// <summary>
        /// Set by CheckDuplicate to the largest of the played card and the selected cell weights,
        /// and read by Duplicate.
        /// </summary>
        int duplicateWeight;

        /// <summary>
        /// Set on GameOver and cleared on CardsDistributed. While it is set, StartTurn starts no
        /// turn.
        /// </summary>
        bool gameOver;

        #endregion

        #region Event

        /// <summary>
        /// Every event starts with an empty delegate, so it can be raised with no subscribers and
        /// no null check.
        /// </summary>
        public event Action StickerReceived = () => { };

        public event Action<GameOverResults, ITeam, PhraseId> GameIsOver = (b, c, e) => { };
        public event Action RoundIsOver = () => { };

        /// <summary>
        /// True enables the matching move in the view. TurnOver sends false on all four.
        /// </summary>
        public event Action<bool> TrailAvailable = b => { };
        public event Action<bool> CaptureAvailable = b => { };
        public event Action<bool> ConstructAvailable = b => { };
        public event Action<bool> DuplicateAvailable = b => { };

        /// <summary>
        /// Arguments are the current player, the local player and the opponent list, in that order.
        /// </summary>
        public event Action<IGamePlayerProfile, IGamePlayerProfile, IEnumerable<IGamePlayerProfile>> PlayerChanged = (b, c, e) => { };

        #endregion

        #region ctor

        /// <summary>
        /// Subscribes to server messages first, so no message after construction is missed. A
        /// positive botsCount asks the server to fill seats with that many bots.
        /// </summary>
        public MultiplayerGameMode(IGamePlayerProfile player, Connection connection, int botsCount = 0)
        {
            this.player = player;
            this.connection = connection;
            this.connection.OnMessage += ConnectionOnOnMessage;

            if (botsCount > 0)
            {
                connection.Send(MessageTypes.SetBotCount.ToString(), botsCount);
            }
        }

        #endregion

        #region IGameMode impl

        /// <summary>
        /// Stays empty until the TeamsCreated message arrives.
        /// </summary>
        IEnumerable<ITeam> IGameMode.Teams
        {
            get { return teams; }
        }

        /// <summary>
        /// Sends StartRound with the user icon bytes, or an empty array when no Saver exists in the
        /// scene. Removing the table handler before adding it keeps a single subscription when
        /// Begin is called again.
        /// </summary>
        void IGameMode.Begin()
        {
            var saver = UnityEngine.Object.FindObjectOfType<Saver>();
            byte[] iconData = new byte[0];
            if (saver != null)
                iconData = saver.UserIcon;

            connection.Send(MessageTypes.StartRound.ToString(), iconData);

            table.CellsSelected -= OnCellsSelected;
            turnsCounter = 0;

            Singletone<Displayer>.Instance.DisplayViewerWithTarget(table as IViewerTarget);

            table.CellsSelected += OnCellsSelected;
        }

        /// <summary>
        /// Puts the selected card on the table as a loose card owned by the current player's team,
        /// takes it from the hand and ends the turn.
        /// </summary>
        void IGameMode.Trail()
        {
            ICard card = player.Hand.SelectedCard;
            if (card != null)
            {
                ITeam team =
                teams.FirstOrDefault(t => t.Players.Any(p => p == currentPlayer.Id));
                table.Add(card, team.Name);

                player.Hand.Remove(card);

                TurnOver(card.Id);
            }
            else
            {
                Debug.LogError("MultiplayerGameMode: trail failed due to card in hand is null");
            }
        }

        /// <summary>
        /// Removes every selected cell from the table, moves their cards and the played card into
        /// the local player's pile, then sends the whole pile and the team's clean cards so other
        /// clients can merge them by id.
        /// </summary>
        void IGameMode.Capture()
        {
            ICard card = player.Hand.SelectedCard;
            var cells = table.SelectedCells.ToList();

            if (cells.Any() && card != null)
            {
                var selectedCards = cells.SelectMany(cell => cell.Cards).ToList();

                foreach (var cell in cells)
                {
                    table.Remove(cell);
                }

                // If the capture emptied the table and the team already holds cards, the played
                // card is recorded as a table cleaning. This runs before the card leaves the hand,
                // because it reads SelectedCard.
                if (!table.Cells.Any() && playersTeam.Pile.Cards.Any())
                {
                    playersTeam.Pile.TableCleaning(player.Hand.SelectedCard);
                }

                foreach (var c in selectedCards)
                {
                    player.Pile.Add(c);
                }

                player.Pile.Add(card);
                player.Hand.Remove(card);

                var pileData = new PileData(
                    player.Id,
                    player.Pile.Cards.Select(c => c.Id),
                    playersTeam.Pile.CleanCards.Select(c => c.Id));
                connection.Send(MessageTypes.PileChanged.ToString(), MultiplayerSerializer.Serialize(pileData));

                TurnOver(card.Id);
            }
            else
            {
                Debug.LogError("MultiplayerGameMode: capture failed due to card in hand is null");
            }
        }

        /// <summary>
        /// Makes a single build of constructWeight from the selected cells and the played card,
        /// owned by the current player's team.
        /// </summary>
        void IGameMode.Construct()
        {
            if (table.SelectedCells.Any() && player.Hand.SelectedCard != null)
            {
                ICard card = player.Hand.SelectedCard;
                ITeam team =
                teams.FirstOrDefault(t => t.Players.Any(p => p == currentPlayer.Id));
                // The forbidden id is the first team member other than the local player, which is
                // the partner. CheckCapture blocks a single build from being captured by its
                // forbidden player.
                table.MakeSingleBuild(
                    card,
                    constructWeight,
                    playersTeam.Players.FirstOrDefault(p => p != player.Id),
                    team.Name);
                player.Hand.Remove(card);

                TurnOver(card.Id);
            }
            else
            {
                Debug.LogError("MultiplayerGameMode: construct failed due to cards absence");
            }
        }

        /// <summary>
        /// Makes a multiple build of duplicateWeight from the selected cells and the played card,
        /// owned by the current player's team.
        /// </summary>
        void IGameMode.Duplicate()
        {
            if (table.SelectedCells.Any() && player.Hand.SelectedCard != null)
            {
                ICard card = player.Hand.SelectedCard;
                ITeam team =
                    teams.FirstOrDefault(t => t.Players.Any(p => p == currentPlayer.Id));
                table.MakeMultipleBuild(card, duplicateWeight, team.Name);
                player.Hand.Remove(card);

                TurnOver(card.Id);
            }
            else
            {
                Debug.LogError("MultiplayerGameMode: construct failed due to cards absence");
            }
        }

        /// <summary>
        /// Detaches the table selection handler and closes the server connection.
        /// </summary>
        void IGameMode.End()
        {
            table.CellsSelected -= OnCellsSelected;
            connection.Disconnect();
        }

        #endregion

        #region IService impl

        Type IService.ServiceType
        {
            get { return typeof(IGameMode); }
        }

        #endregion

        /// <summary>
        /// Shows the window and forwards each message typed into it to the server.
        /// </summary>
        public void SetChatWindow(ChatWindow chatWindow)
        {
            this.chatWindow = chatWindow;
            this.chatWindow.Show();
            this.chatWindow.NewMessage += SendChatMessage;
        }

        /// <summary>
        /// The sender name comes from the stored Facebook name, then the stored nickname, then
        /// "Guest".
        /// </summary>
        void SendChatMessage(string message)
        {
            object[] messageParams = new object[] {
                message,
                PlayerPrefs.GetString(ServerPlatform.FACEBOOK_NAME_KEY, PlayerPrefs.GetString(LoginController.NICK_KEY, "Guest"))
            };

            connection.Send(MessageTypes.SendChatMessage.ToString(), messageParams);
        }

        /// <summary>
        /// Dispatches every server message by comparing its type with the MessageTypes names. Only
        /// the chat branch returns early; the rest fall through, but the types are distinct, so at
        /// most one branch acts. Every type is also logged at error level.
        /// </summary>
        void ConnectionOnOnMessage(object sender, Message message)
        {
            Debug.LogError(message.Type);

            // A chat message that arrives while no window is set falls through to the remaining
            // checks, none of which match, so it is dropped.
            if (message.Type.Equals(MessageTypes.SendChatMessage.ToString()) && chatWindow != null)
            {
                chatWindow.OnMessageGet(message.GetString(0), message.GetString(1));
                return;
            }

            if (message.Type.Equals(MessageTypes.GameStarted.ToString()))
            {
                Application.LoadLevel("Game");
            }

            // Updates the lobby label with how many players are ready, if a PlayerCount object is
            // in the scene.
            if (message.Type.Equals(MessageTypes.CurrectPlayersCount.ToString()))
            {
                int count = message.GetInt(0);

                GameObject obj = GameObject.Find("PlayerCount");

                if (obj != null)
                {
                    obj.GetComponent<Text>().text = count + " of 4 players is ready.";
                }
            }

            // Builds both teams from the server's list. Each icon is decoded into a texture, team
            // number "0" goes to the first team and any other value to the second. The local
            // player keeps its existing profile, and every other player gets a new profile added
            // to opponents.
            if (message.Type.Equals(MessageTypes.TeamsCreated.ToString()))
            {
                var teamsData = MultiplayerSerializer.Deserialize<TeamsData>(message.GetString(0));

                var team1Piles = new List<IPile>();
                var team1Users = new List<string>();
                var team1Icons = new List<Texture2D>();

                var team2Piles = new List<IPile>();
                var team2Users = new List<string>();
                var team2Icons = new List<Texture2D>();

                int playersTeamIndex = 0;

                var playersIds = new List<string>();

                foreach (var p in teamsData.Players)
                {
                    playersIds.Add(p.PlayerId);

                    var icon = new Texture2D(100, 100);
                    icon.LoadImage(p.PlayerIcon);

                    if (p.PlayerId == player.Id)
                    {
                        if (p.TeamNumber == "0")
                        {
                            team1Piles.Add(player.Pile);
                            team1Users.Add(player.Id);
                            team1Icons.Add(icon);
                        }
                        else
                        {
                            team2Piles.Add(player.Pile);
                            team2Users.Add(player.Id);
                            team2Icons.Add(icon);
                        }

                        // int.Parse throws on a non-numeric team number. The result is the index
                        // into teams, so "1" selects team "2".
                        playersTeamIndex = int.Parse(p.TeamNumber);
                    }
                    else
                    {
                        IGamePlayerProfile opponent =
                            new GamePlayerProfile(p.PlayerId, p.PlayerName);

                        if (p.TeamNumber == "0")
                        {
                            team1Piles.Add(opponent.Pile);
                            team1Users.Add(opponent.Id);
                            team1Icons.Add(icon);
                        }
                        else
                        {
                            team2Piles.Add(opponent.Pile);
                            team2Users.Add(opponent.Id);
                            team2Icons.Add(icon);
                        }

                        opponents.Add(opponent);
                    }
                }

                teams.Add(new Team.Team("1", team1Users, team1Piles, team1Icons));
                teams.Add(new Team.Team("2", team2Users, team2Piles, team2Icons));
                
                // ElementAtOrDefault gives null when the index is outside the two teams, for
                // example a team number of "2".
                playersTeam = teams.ElementAtOrDefault(playersTeamIndex);
            }

            // One message per player. The listed card record ids go into that player's hand, and
            // the hand is sorted. Each such message also empties the card list of every team pile.
            if (message.Type.Equals(MessageTypes.CardsDistributed.ToString()))
            {
                gameOver = false;

                var data = MultiplayerSerializer.Deserialize<CardsData>(message.GetString(0));
                var cards = data.Cards.ToList();

                IGamePlayerProfile profile = null;

                if (data.PlayerId == player.Id)
                {
                    profile = player;
                }
                else
                {
                    var opponent =
                        opponents.FirstOrDefault(o => o.Id.Equals(data.PlayerId));

                    if (opponent == null)
                    {
                        Debug.LogError(
                            string.Format(
                                "MultiplayerGameMode: failed find opponent for id {0}.",
                                data.PlayerId
                            ));

                        // An unknown player id drops the whole deal message, so no team piles are
                        // cleared for it.
                        return;
                    }

                    profile = opponent;
                }

                foreach (var c in cards)
                {
                    profile.Hand.Add(new Card(UDB.RuntimeInstance.GetRecord<CardsRecord>(c)));
                }

                profile.Hand.Sort();

                foreach (var t in teams)
                {
                    t.Pile.ClearCards();
                }
            }

            if (message.Type.Equals(MessageTypes.TableChanged.ToString()))
            {
                var data = MultiplayerSerializer.Deserialize<TableData>(message.GetString(0));

                // The table is rebuilt from scratch. A cell whose cards were already on the table
                // keeps its team; a new or changed cell takes the current player's team, who made
                // it.
                var oldCells = table.Cells.ToList();
                table.CleanTable();

                foreach (var c in data.Cells)
                {
                    var team = teams.FirstOrDefault(t => t.Players.Any(p => p == currentPlayer.Id));
                    // Cells match by card ids regardless of order: an old cell holding 7 and 3
                    // matches incoming ids 3 and 7, because both sides are sorted before
                    // SequenceEqual.
                    var oldCell = oldCells.FirstOrDefault(
                        o => o.Cards.Select(card => card.Id).OrderBy(id => id).SequenceEqual(c.Cards.OrderBy(id => id)));
                    table.CreateCell(
                        c.Cards.Select(card => new Card(UDB.RuntimeInstance.GetRecord<CardsRecord>(card)))
                            .Cast<ICard>().ToList(),
                        c.Construct, c.ForbiddenPlayerId, c.Duplicate, c.Weight,
                        oldCell != null ? oldCell.TeamOwner : team.Name);
                }
            }

            // Stops the current player's timer and removes the played card from the sending
            // opponent's hand. An id not among opponents, including the local player's own id, is
            // logged as an error.
            if (message.Type.Equals(MessageTypes.TurnOver.ToString()))
            {
                if (currentPlayer != null)
                {
                    currentPlayer.StepTimer.Stop();
                }

                var data = MultiplayerSerializer.Deserialize<TurnOverData>(message.GetString(0));

                var opponent =
                    opponents.FirstOrDefault(o => o.Id.Equals(data.PlayerId));

                if (opponent != null)
                {
                    opponent.Hand.Remove(data.CardId);
                }
                else
                {
                    Debug.LogError(
                        string.Format(
                            "MultiplayerGameMode: opponent '{0}' isn't exist in the opponent list.",
                            data.PlayerId
                        ));
                }
            }

            // Each PlayerChanged moves turnsCounter up by one. The local hand's cards can be
            // selected only when the new current player is the local player. The event is raised
            // before StartTurn starts the timer.
            if (message.Type.Equals(MessageTypes.PlayerChanged.ToString()))
            {
                turnsCounter++;

                string currentPlayerId = message.GetString(0);

                if (player.Id.Equals(currentPlayerId))
                {
                    currentPlayer = player;
                    foreach (var card in player.Hand.Cards)
                    {
                        card.SetSelectionPossibility(true);
                    }
                }
                else
                {
                    currentPlayer =
                    opponents.FirstOrDefault(
                        p => p.Id.Equals(currentPlayerId));

                    foreach (var card in player.Hand.Cards)
                    {
                        card.SetSelectionPossibility(false);
                    }
                }

                if (currentPlayer == null)
                {
                    Debug.LogError("MultiplayerGameMode: invalid current player!");
                }

                EventSender.SendEvent(PlayerChanged, currentPlayer, player, opponents);

                StartTurn();
            }

            // Merges the sender's pile by card id, adding only ids not already present, so
            // resending a full pile adds no duplicates. Clean cards go to the sender's team pile
            // in the same way.
            if (message.Type.Equals(MessageTypes.PileChanged.ToString()))
            {
                var data = MultiplayerSerializer.Deserialize<PileData>(message.GetString(0));

                if (player.Id == data.PlayerId)
                {
                    foreach (var card in data.Cards.Where(
                        card => player.Pile.Cards.All(c => c.Id != card)))
                    {
                        player.Pile.Add(new Card(UDB.RuntimeInstance.GetRecord<CardsRecord>(card)));
                    }
                }
                else
                {
                    var opponent =
                        opponents.FirstOrDefault(o => o.Id == data.PlayerId);
                    // Unlike the local branch, this assumes the sender is a known opponent.
                    foreach (var card in data.Cards)
                    {
                        if (opponent.Pile.Cards.All(c => c.Id != card))
                        {
                            opponent.Pile.Add(
                                new Card(
                                    UDB.RuntimeInstance.GetRecord<CardsRecord>(
                                        card)));
                        }
                    }
                }

                var team =
                    teams.FirstOrDefault(
                        t => t.Players.Any(p => p == data.PlayerId));
                foreach (var cleanCard in data.CleanCards)
                {
                    if (team.Pile.CleanCards.All(c => c.Id != cleanCard))
                    {
                        team.Pile.AddCleanCard(
                            new Card(
                                UDB.RuntimeInstance.GetRecord<CardsRecord>(
                                    cleanCard)));
                    }
                }
            }

            // Raises StickerReceived first, then hands the sticker to a StickerLogic, which is
            // found in the scene once and cached.
            if (message.Type.Equals(MessageTypes.StickerSent.ToString()))
            {
                EventSender.SendEvent(StickerReceived);

                if (stickerLogic == null)
                {
                    stickerLogic = UnityEngine.Object.FindObjectOfType<StickerLogic>();
                }

                if (stickerLogic != null)
                {
                    stickerLogic.SendSticker(
                        MultiplayerSerializer.Deserialize<StickerData>(message.GetString(0)));
                }
            }

            // Lets every team pile close the round before the view is told.
            if (message.Type.Equals(MessageTypes.RoundOver.ToString()))
            {
                foreach (var t in teams)
                {
                    t.Pile.RoundOver();
                }

                EventSender.SendEvent(RoundIsOver);
            }

            // Marks the game over so StartTurn does nothing. It detaches the local turn handlers
            // when it is the local turn and stops the current timer.
            if (message.Type.Equals(MessageTypes.GameOver.ToString()))
            {
                gameOver = true;

                if (currentPlayer != null)
                {
                    if (currentPlayer.Id.Equals(player.Id))
                    {
                        player.Hand.CardChosen -= OnHandCardChosen;
                        player.StepTimer.TimeOver -= OnPlayerStepTimerOver;
                    }

                    currentPlayer.StepTimer.Stop();
                }

                var data = MultiplayerSerializer.Deserialize<GameOverData>(message.GetString(0));

                GameOverResults result =
                    data.Win ?
                        GameOverResults.Win : GameOverResults.Lose;

                // Later flags override earlier ones, so the priority is full house clean, then
                // points, then disconnect. With both Disconnect and Points true, the phrase is
                // GameOverByPoints.
                PhraseId phraseId = PhraseId.None;
                
                if (data.Disconnect)
                {
                    phraseId = PhraseId.GameOverByDisconnect;
                }
                if (data.Points)
                {
                    phraseId = PhraseId.GameOverByPoints;
                }
                if (data.FullHouseClean)
                {
                    phraseId = PhraseId.GameOverByFullHouseClean;
                }

                // The server's team number indexes teams directly, so 0 means team "1".
                EventSender.SendEvent(GameIsOver, result, teams[data.TeamNumber], phraseId);
            }
        }

        /// <summary>
        /// Counts point cards among all cards in the selected cells plus the played card, skipping
        /// a null played card. Cells holding one point card, with a point card in hand, give 2.
        /// </summary>
        int CardsWithPointsCount(ITable table, ICard playerCard)
        {
            var cards = new List<ICard>();

            foreach (var c in table.SelectedCells.Select(c => c.Cards))
            {
                foreach (var card in c)
                {
                    cards.Add(card);
                }
            }

            cards.Add(playerCard);

            int count = 0;

            if (cards.Count > 0)
            {
                foreach (var card in cards)
                {
                    if (card == null)
                    {
                        continue;
                    }

                    if (GameSettingsTable.CardsWithPoints.Any(p => p == card.Parameters))
                    {
                        count++;
                    }
                }
            }

            return count;
        }

        /// <summary>
        /// Capture needs a selected card and cells, no capture on turn 2, no cell heavier than the
        /// card, and no single build forbidden to the local player. It also needs every multiple
        /// build to equal the card's weight and no selected cell that is a lone point card. Then
        /// the cell weights must sum to a multiple of the card's weight and split into groups from
        /// Addendums.Find.
        /// </summary>
        void CheckCapture()
        {
            var multipleBuildCells =
                table.SelectedCells.Where(selectedCell => selectedCell.MultipleBuild)
                    .ToList();

            if (player.Hand.SelectedCard != null &&
                table.SelectedCells.Any() &&
                turnsCounter != 2 &&
                !table.SelectedCells.Any(
                    cell => cell.Weight > player.Hand.SelectedCard.Weight) &&
                !table.SelectedCells.Any(
                    cell => cell.SingleBuild && cell.ForbiddenPlayerId == player.Id) &&
                !multipleBuildCells.Any(
                    cell => cell.Weight != player.Hand.SelectedCard.Weight) &&
                !table.SelectedCells.Any(
                    cell =>
                        cell.Cards.Count() == 1 &&
                        GameSettingsTable.CardsWithPoints.Any(
                            card => card == cell.Cards.FirstOrDefault().Parameters)))
            {
                int sum = 0;

                foreach (var cell in table.SelectedCells)
                {
                    sum += cell.Weight;
                }

                if (sum % player.Hand.SelectedCard.Weight == 0)
                {
                    List<List<int>> collections =
                        Addendums.Find(player.Hand.SelectedCard.Weight).ToList();
                    List<int> weights =
                        table.SelectedCells.Select(c => c.Weight).ToList();

                    // Greedy split: each pass removes the first collection whose values are all
                    // still present. With a 10 card and cells 4, 6, 3, 7 (sum 20), collections
                    // including [4,6] and [3,7] empty the list in two passes.
                    while (weights.Any())
                    {
                        int weightsCount = weights.Count;
                        foreach (var col in collections)
                        {
                            var copy = weights.ToList();

                            foreach (int i in col)
                            {
                                if (copy.Contains(i))
                                {
                                    copy.Remove(i);
                                }
                                else
                                {
                                    break;
                                }
                            }

                            // Equal counts mean every value in the collection was found and
                            // removed. A break part way leaves more values, so the collection is
                            // rejected. Because Remove takes one occurrence, [5,5] needs two 5s.
                            if (copy.Count == weights.Count - col.Count)
                            {
                                weights = copy;
                                break;
                            }
                        }

                        // A pass that removed nothing ends the loop. Any leftover weights mean no
                        // capture.
                        if (weights.Count == weightsCount)
                        {
                            break;
                        }
                    }

                    if (!weights.Any())
                    {
                        EventSender.SendEvent(CaptureAvailable, true);
                        return;
                    }
                }
            }

            EventSender.SendEvent(CaptureAvailable, false);
        }

        /// <summary>
        /// Building needs a selected card, selected cells with no multiple build among them, and
        /// every cell belonging to the current player's team. Another hand card must then equal the
        /// cells plus the played card and split into that card's Addendums. The first such card
        /// sets constructWeight.
        /// </summary>
        void CheckConstruct()
        {
            if (player.Hand.SelectedCard == null ||
                !table.SelectedCells.Any() ||
                table.SelectedCells.Any(cell => cell.MultipleBuild))
            {
                EventSender.SendEvent(ConstructAvailable, false);
                return;
            }

            ITeam team =
                teams.FirstOrDefault(t => t.Players.Any(p => p == currentPlayer.Id));

            if (team == null)
            {
                EventSender.SendEvent(ConstructAvailable, false);
                return;
            }

            foreach (var cell in table.SelectedCells)
            {
                if (!table.IsMine(cell, team.Name))
                {
                    EventSender.SendEvent(ConstructAvailable, false);
                    return;
                }
            }

            var cards = player.Hand.Cards.ToList();
            // Takes the played card out of the candidates, so it cannot be the build's own target.
            cards.Remove(player.Hand.SelectedCard);

            foreach (var card in cards)
            {
                int sum = 0;
                foreach (var cell in table.SelectedCells)
                {
                    sum += cell.Weight;
                }

                sum += player.Hand.SelectedCard.Weight;

                // For example, cells of 2 and 3 with a played 4 sum to 9. A 9 in hand qualifies if
                // the weights 2, 3 and 4 split into collections for 9.
                if (sum == card.Weight)
                {
                    List<List<int>> collections =
                        Addendums.Find(card.Weight).ToList();
                    List<int> weights =
                        table.SelectedCells.Select(c => c.Weight).ToList();
                    weights.Add(player.Hand.SelectedCard.Weight);

                    while (weights.Any())
                    {
                        int weightsCount = weights.Count;
                        foreach (var col in collections)
                        {
                            var copy = weights.ToList();

                            foreach (int i in col)
                            {
                                if (copy.Contains(i))
                                {
                                    copy.Remove(i);
                                }
                                else
                                {
                                    break;
                                }
                            }

                            if (copy.Count == weights.Count - col.Count)
                            {
                                weights = copy;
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
                        constructWeight = card.Weight;
                        EventSender.SendEvent(ConstructAvailable, true);
                        return;
                    }
                }
            }

            EventSender.SendEvent(ConstructAvailable, false);
        }

        /// <summary>
        /// Duplicating needs a selected card and cells, no lone point card among the cells, and
        /// every cell belonging to the current player's team. The target is the largest weight
        /// involved, any multiple build must already equal it, and the total must be a larger
        /// multiple of it that splits into its Addendums.
        /// </summary>
        void CheckDuplicate()
        {
            if (player.Hand.SelectedCard == null ||
                !table.SelectedCells.Any() ||
                table.SelectedCells.Where(cell => cell.Cards.Count() == 1)
                    .Any(
                        cell =>
                            GameSettingsTable.CardsWithPoints.Any(
                                c => c == cell.Cards.FirstOrDefault().Parameters)))
            {
                EventSender.SendEvent(DuplicateAvailable, false);
                return;
            }

            ITeam team =
                teams.FirstOrDefault(t => t.Players.Any(p => p == currentPlayer.Id));

            if (team == null)
            {
                EventSender.SendEvent(DuplicateAvailable, false);
                return;
            }

            foreach (var cell in table.SelectedCells)
            {
                if (!table.IsMine(cell, team.Name))
                {
                    EventSender.SendEvent(DuplicateAvailable, false);
                    return;
                }
            }

            // Starts from the played card and rises to the heaviest selected cell, giving the
            // build's weight.
            duplicateWeight = player.Hand.SelectedCard.Weight;

            int sum = 0;

            foreach (var cell in table.SelectedCells)
            {
                sum += cell.Weight;

                if (duplicateWeight < cell.Weight)
                {
                    duplicateWeight = cell.Weight;
                }
            }

            sum += player.Hand.SelectedCard.Weight;

            if (table.SelectedCells.Any(
                cell => cell.MultipleBuild && cell.Weight != duplicateWeight))
            {
                EventSender.SendEvent(DuplicateAvailable, false);
                return;
            }

            // Played 5 with cells 5, 2 and 3 gives target 5 and sum 15. 15 is above 5 and
            // divisible, so it passes if the collections for 5 cover [5], [2,3] and [5].
            if (sum > duplicateWeight &&
                sum % duplicateWeight == 0)
            {
                List<List<int>> collections =
                    Addendums.Find(duplicateWeight).ToList();
                List<int> weights =
                    table.SelectedCells.Select(c => c.Weight).ToList();
                weights.Add(player.Hand.SelectedCard.Weight);

                while (weights.Any())
                {
                    int weightsCount = weights.Count;
                    foreach (var col in collections)
                    {
                        var copy = weights.ToList();

                        foreach (int i in col)
                        {
                            if (copy.Contains(i))
                            {
                                copy.Remove(i);
                            }
                            else
                            {
                                break;
                            }
                        }

                        if (copy.Count == weights.Count - col.Count)
                        {
                            weights = copy;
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
        /// More than one point card among the selection and the played card rules out capture,
        /// construct and duplicate together. Otherwise each check raises its own event.
        /// </summary>
        void Check()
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
        /// Subscribed in Begin, so every change of table selection re-checks the moves.
        /// </summary>
        void OnCellsSelected()
        {
            Check();
        }

        /// <summary>
        /// Trail is offered for any chosen card, except a point card on turn 1. For example, with
        /// turnsCounter at 1 and a point card chosen, it sends false. The other moves are
        /// re-checked after that.
        /// </summary>
        void OnHandCardChosen(ICard card)
        {
            if (!currentPlayer.Id.Equals(player.Id))
            {
                Debug.LogError(string.Format("MultiplayerGameMode: hand card choosen handler called not for our player. Id = '{0}'", currentPlayer.Id));
            }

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
        /// When the local step timer runs out, it trails the selected card, or a random hand card
        /// if none is selected, and ends the turn.
        /// </summary>
        void OnPlayerStepTimerOver()
        {
            if (!currentPlayer.Id.Equals(player.Id))
            {
                Debug.LogError(string.Format("MultiplayerGameMode: step timer over handler called not for our player. Id = '{0}'", currentPlayer.Id));
            }

            ICard cardInHand = player.Hand.SelectedCard ?? player.Hand.Cards.Random();

            // On turn 1 it keeps drawing random cards until it gets one that is not a point card,
            // while the hand holds one; a hand of point cards only plays the card it has.
            if (turnsCounter == 1)
            {
                while (player.Hand.Cards.Any(c => GameSettingsTable.CardsWithPoints.All(card => card != c.Parameters)) &&
                       GameSettingsTable.CardsWithPoints.Any(card => card == cardInHand.Parameters))
                {
                    cardInHand = player.Hand.Cards.Random();
                }
            }
            
            if (cardInHand != null)
            {
                ITeam team =
                teams.FirstOrDefault(t => t.Players.Any(p => p == currentPlayer.Id));

                table.Add(cardInHand, team.Name);
                player.Hand.Remove(cardInHand);
            }

            TurnOver(cardInHand.Id);
        }

        /// <summary>
        /// Attaches the hand and timer handlers only on the local player's turn and starts the
        /// current player's timer. TurnOver and GameOver detach the handlers, so each turn has one
        /// subscription.
        /// </summary>
        void StartTurn()
        {
            if (gameOver)
            {
                return;
            }

            if (currentPlayer != null)
            {
                if (this.currentPlayer.Id.Equals(player.Id))
                {
                    player.Hand.CardChosen += OnHandCardChosen;
                    player.StepTimer.TimeOver += OnPlayerStepTimerOver;
                }

                currentPlayer.StepTimer.Start();
            }
        }

        /// <summary>
        /// Sends a snapshot of every table cell, then the played card id with the local player's
        /// id. It then disables all four moves, detaches the local turn handlers and stops the
        /// timer.
        /// </summary>
        void TurnOver(int cardId)
        {
            var cells = new List<CellData>();
            foreach (var c in table.Cells)
            {
                cells.Add(
                    new CellData(
                        c.Cards.Select(card => card.Id),
                        c.SingleBuild,
                        c.ForbiddenPlayerId,
                        c.MultipleBuild,
                        c.Weight
                    ));
            }

            connection.Send(
                MessageTypes.TableChanged.ToString(),
                MultiplayerSerializer.Serialize(new TableData(cells)));

            var turnOverData = MultiplayerSerializer.Serialize(new TurnOverData(cardId, player.Id));
            connection.Send(MessageTypes.TurnOver.ToString(), turnOverData);

            EventSender.SendEvent(TrailAvailable, false);
            EventSender.SendEvent(CaptureAvailable, false);
            EventSender.SendEvent(ConstructAvailable, false);
            EventSender.SendEvent(DuplicateAvailable, false);

            if (currentPlayer != null)
            {
                if (currentPlayer.Id.Equals(player.Id))
                {
                    player.Hand.CardChosen -= OnHandCardChosen;
                    player.StepTimer.TimeOver -= OnPlayerStepTimerOver;
                }

                currentPlayer.StepTimer.Stop();
            }
        }

        /// <summary>
        /// Passes the named anchor transforms to StickerLogic, which is found in the scene once and
        /// cached.
        /// </summary>
        public void SetPoints(Dictionary<string, Transform> points)
        {
            if (stickerLogic == null)
            {
                stickerLogic = UnityEngine.Object.FindObjectOfType<StickerLogic>();
            }

            if (stickerLogic != null)
            {
                stickerLogic.SetPoints(points);
            }
        }

        /// <summary>
        /// Sends the sticker bytes from the local player to the given receiver id.
        /// </summary>
        public void SendSticker(string receiverId, byte[] sticker)
        {
            Debug.Log(
                string.Format(
                    "MultiplayerGameMode: {0} is sending sticker to {1}",
                    currentPlayer.Id,
                    receiverId));

            connection.Send(
                MessageTypes.StickerSent.ToString(),
                MultiplayerSerializer.Serialize(new StickerData(player.Id, receiverId, sticker)));
        }

        #region Nested types

        /// <summary>
        /// Each member's name is sent through ToString as the message type string, so the names
        /// must match the server's. Renaming a member changes what is sent.
        /// </summary>
        enum MessageTypes
        {
            GameStarted,
            StartRound,
            TeamsCreated,
            CardsDistributed,
            TableChanged,
            PileChanged,
            TurnOver,
            PlayerChanged,
            StickerSent,
            RoundOver,
            GameOver,
            CurrectPlayersCount,
            SendChatMessage,
            SetBotCount
        }
        #endregion
    }
}
