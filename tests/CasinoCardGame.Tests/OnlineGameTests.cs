/*
 * Plays online games while the test stands in for the game server. Wait launches, sets points and
 * presses Multiplayer; it stores me and the Game room's id, which every later helper uses, so it
 * must come first. Deal delivers the start messages, which seat four players in two teams and put
 * two cards on the table on my turn. After that, each turn either comes from the client, checked
 * through the messages it sends, or from the server through Deliver. Table and Json build bodies
 * in MultiplayerSerializer's form, so sent and delivered strings compare exactly.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using CasinoCardGame.Data;
using CasinoCardGame.Data.Records;
using CasinoCardGame.Logic;
using CasinoCardGame.Logic.Profiles;
using CasinoCardGame.Serialization;
using CasinoCardGameServer.Serialization;
using Host;
using PlayerIOClient;
using UnityEngine;
using UnityLibrary.Services;
using ValviLix.UnityDatabase;
using Xunit;

namespace CasinoCardGame.Tests
{
    /// <summary>
    /// Online play through the main menu's Multiplayer button and the Game scene, the game
    /// server's messages delivered by the test (the stand-in server plays no game).
    /// </summary>
    public class OnlineGameTests : GameTest
    {
        private string me;
        private string room;

        [Fact]
        public void ARoundIsPlayedWithTheServersMessages()
        {
            Wait(100);
            Assert.Equal("Waiting for players...", Screen.TextOf("Canvas/Message/Text"));
            Deliver("CurrectPlayersCount", 3);
            // The server's ready count is shown out of four players.
            Assert.Equal("3 of 4 players is ready.", Screen.TextOf("Canvas/Message/PlayerCount"));

            Deal(7, 33, 5, 20);
            // StartRound goes out when the deal arrives, and its first value is the Saver's user
            // icon.
            Assert.Equal(Object.FindObjectOfType<Saver>().UserIcon, Sent("StartRound")[0]);
            Assert.Equal("Team 1", Screen.TextOf("Canvas/Team1/Name"));
            Assert.Equal("Bob", Screen.TextOf("Canvas/Opponent1/Name"));
            Assert.Equal(4, Count("Canvas/Opponent1/Hand/Card(Clone)"));
            Assert.Equal("0:29", Screen.TextOf("Canvas/Player/Timer/Time"));
            Assert.Contains("Canvas/Player/Hand/Card(Clone)#2 <SevenOfSpades> [button]", Screen.Look());

            // Turn 1: a local trail of the seven of spades.
            Click("Canvas/Player/Hand/Card(Clone)#2", "Canvas/Moves/TrailButton");
            // The trailed card 7 becomes a new lone cell after the two dealt cells, so the sent
            // table is 29, 43, 7, and TurnOver names card 7.
            Assert.Equal(Table(29, 43, 7), Sent("TableChanged")[0]);
            Assert.Equal(Json(new TurnOverData(7, me)), Sent("TurnOver")[0]);

            // Turn 2: my cards are not chosen; Bob captures the three of hearts with his three.
            Deliver("PlayerChanged", "p2");
            Click("Canvas/Player/Hand/Card(Clone)");
            // It is Bob's turn, so choosing one of my cards offers no moves.
            Assert.False(Screen.Shown("Canvas/Moves/TrailButton"));
            Deliver("TableChanged", Table(43, 7));
            Deliver("PileChanged", Json(new PileData("p2", new[] { 29, 16 }, new int[0])));
            Deliver("TurnOver", Json(new TurnOverData(16, "p2")));
            // Bob's hand drops from four to three face-down cards, his team's pile holds the two
            // captured cards, and two table cells remain.
            Assert.Equal(3, Count("Canvas/Opponent1/Hand/Card(Clone)"));
            Assert.All(Screen.Look().Where(l => l.StartsWith("Canvas/Opponent1/Hand/")), l => Assert.Contains("<Shirt>", l));
            Assert.Equal(2, Count("Canvas/Team2/Pile/Card(Clone)"));
            Assert.Equal(2, Count("Canvas/Table/Cell(Clone)"));

            // Turn 3: a local capture of the seven of spades with the seven of hearts.
            Deliver("PlayerChanged", me);
            // Card #3 in my hand, the table's second cell, then Capture: my pile gets 7 and 33,
            // and only 43 stays on the table.
            Click("Canvas/Player/Hand/Card(Clone)#3", "Canvas/Table/Cell(Clone)#2", "Canvas/Moves/CaptureButton");
            Assert.Equal(Json(new PileData(me, new[] { 7, 33 }, new int[0])), Sent("PileChanged")[0]);
            Assert.Equal(Table(43), Sent("TableChanged")[0]);
            Assert.Equal(Json(new TurnOverData(33, me)), Sent("TurnOver")[0]);
            Assert.Equal(2, Count("Canvas/Team1/Pile/Card(Clone)"));

            Deliver("RoundOver");
            Assert.Equal("Team 2", Screen.TextOf("Canvas/RoundOver/Column2/Name"));
            // NewRoundButton sends a second StartRound, counted just below.
            Click("Canvas/RoundOver/NewRoundButton");
            Assert.Equal(2, DevServer.Sent.Count(s => s.Message.Type == "StartRound"));
            Deliver("GameOver", Json(new GameOverData(true, 0, false, true, false)));
            // The team number is shown one higher, so 0 reads Team 1. With Points set the reason
            // reads 21 points reached; with Disconnect set it reads that a player left.
            Assert.Equal("Victory! 21 points reached. Team 1 wins with 0 points.", Screen.TextOf("Canvas/GameOver/Text"));
            Click("Canvas/GameOver/MainMenuButton");
            Assert.True(Launcher.MenuShown());
            // Going back to the menu leaves the game room.
            Assert.Null(DevServer.FindRoom(room));
        }

        [Fact]
        public void ABuildForbidsThePartnerStaysTheTeamsAndATimedOutTurnTrailsTheChosenCard()
        {
            Wait(100);
            Deal(3, 7, 5, 20);
            Click("Canvas/Player/Hand/Card(Clone)", "Canvas/Table/Cell(Clone)#2", "Canvas/Moves/ConstructButton");
            var cells = MultiplayerSerializer.Deserialize<TableData>((string)Sent("TableChanged")[0]).Cells.ToList();
            var build = cells.Last();
            // The new build is the last cell: two cards, weight 7, and forbidden to p3, my partner
            // on team "0".
            Assert.Equal(new object[] { true, "p3", 7, 2 }, new object[] { build.Construct, build.ForbiddenPlayerId, build.Weight, build.Cards.Count() });
            Assert.Equal("7", Screen.TextOf("Canvas/Table/Cell(Clone)#2/Weight"));

            // Bob builds a 7 too: mine is still my team's to double with a seven, his only to capture.
            Deliver("PlayerChanged", "p2");
            // Bob's build is added as a second 7, forbidden to his partner p4.
            cells.Add(new CellData(new[] { 16, 17 }, true, "p4", false, 7));
            Deliver("TableChanged", Json(new TableData(cells)));
            Deliver("PlayerChanged", me);
            Click("Canvas/Player/Hand/Card(Clone)#2", "Canvas/Table/Cell(Clone)#2");
            Assert.True(Screen.Shown("Canvas/Moves/DuplicateButton"));
            Click("Canvas/Table/Cell(Clone)#2", "Canvas/Table/Cell(Clone)#3");
            // With Bob's build chosen, only Capture is offered.
            Assert.Equal(new[] { true, false, false }, new[] { "Capture", "Construct", "Duplicate" }.Select(m => Screen.Shown("Canvas/Moves/" + m + "Button")));
            // Sent is cleared so that any TurnOver found later can only come from the timeout.
            DevServer.Sent.Clear();
            Click("Canvas/Player/Hand/Card(Clone)#3");
            Assert.Null(Sent("TurnOver"));
            // 30 virtual seconds run out the turn, which plays the chosen card 20 and sends
            // TurnOver for it.
            Engine.RunFor(30f);
            Assert.Equal(Json(new TurnOverData(20, me)), Sent("TurnOver")[0]);
        }

        [Fact]
        public void ATimedOutFirstTurnWithOnlyPointCardsPlaysOne()
        {
            Wait(100);
            Deal(1, 14, 27, 40);
            // No card is chosen, yet the timeout still plays one of the dealt cards and sends a
            // TurnOver naming me.
            Engine.RunFor(30f);
            Assert.Equal(me, MultiplayerSerializer.Deserialize<TurnOverData>((string)Sent("TurnOver")[0]).PlayerId);
        }

        [Fact]
        public void TheMultiplayerButtonWantsAHundredPointsAndTheWaitCanBeClosed()
        {
            Wait(99);
            // With 99 points no Game room is joined, so room stays null.
            Assert.Null(room);
            Assert.Equal("Not enough points. Would you like to buy more?", Screen.TextOf("Canvas/Choice/Text"));
            Click("Canvas/Choice/OKButton");
            // OK on the offer opens the shop, which lists a 500 coins item.
            Assert.Contains("Canvas/Shop/Grid/ShopItem(Clone)/Points \"500 coins\"", Screen.Look());

            DevServer.SetInt("PlayerObjects", me, "Points", 100);
            Click("Canvas/MainMenu/MultiplayerButton");
            room = DevServer.Rooms.Single(r => r.Type == "Game").Id;
            // Closing the wait leaves the room just joined and returns to the menu.
            Click("Canvas/Message/CloseButton");
            Assert.Null(DevServer.FindRoom(room));
            Assert.True(Launcher.MenuShown());
            Assert.False(Screen.Shown("Canvas/Message"));
        }

        [Fact]
        public void TheWaitingMessageStaysAfterAnEarlierSelfClosingOne()
        {
            Assert.True(Launcher.Launch());
            me = Container.Get<IPlayerProfile>().Id;
            DevServer.SetInt("PlayerObjects", me, "Points", 100);
            Click("Canvas/MainMenu/FacebookButton");
            // The Facebook button fails with no connection and shows a message; 3 seconds after
            // Multiplayer, the waiting message must still be shown.
            Assert.Equal("No connection to the server.", Screen.TextOf("Canvas/Message/Text"));
            Click("Canvas/MainMenu/MultiplayerButton");
            Engine.RunFor(3f);
            Assert.Contains("Canvas/Message/Text \"Waiting for players...\"", Screen.Look());
        }

        [Fact]
        public void ChatMessagesGoBothWays()
        {
            Wait(100);
            Deal(7, 33, 5, 20);
            // The nickname is set after the deal, and the chat sends it with each line.
            PlayerPrefs.SetString(LoginController.NICK_KEY, "Ann");
            // The closed position is recorded so that closing can be checked against it.
            float closed = Screen.Find("Canvas/Chat/Panel").transform.localPosition.y;
            Click("Canvas/Chat/OpenButton");
            Engine.RunFor(3f);
            Assert.False(Screen.Shown("Canvas/Chat/OpenButton"));
            // After 3 seconds of sliding, the panel has risen to -503 or above.
            Assert.True(Screen.Find("Canvas/Chat/Panel").transform.localPosition.y >= -503f);

            Assert.Null(Screen.Type("Canvas/Chat/Panel/Input", "Hi all"));
            Click("Canvas/Chat/Panel/SendButton");
            Assert.Equal(new object[] { "Hi all", "Ann" }, Sent("SendChatMessage"));
            // The input is cleared after sending.
            Assert.Contains("Canvas/Chat/Panel/Input [input \"\"]", Screen.Look());

            Deliver("SendChatMessage", "Hi", "Bob");
            Deliver("SendChatMessage", "Shall we play one more round after this?", "Bob");
            // The long message is wrapped over two chat lines, and the sender's name leads only
            // the first.
            Assert.Equal(new[] { "Bob: Hi", "Bob: Shall we play one more ", "round after this?" },
                Screen.Look().Where(l => l.Contains("ChatLine(Clone)")).Select(l => l.Substring(l.IndexOf('"')).Trim('"')));

            Click("Canvas/Chat/Panel/CloseButton");
            Engine.RunFor(3f);
            Assert.True(Screen.Shown("Canvas/Chat/OpenButton"));
            Assert.True(Screen.Find("Canvas/Chat/Panel").transform.localPosition.y <= closed);
        }

        [Fact]
        public void AStickerIsSentToTheChosenOpponentAndOneReceivedIsShown()
        {
            Wait(100);
            Deal(7, 33, 5, 20);
            Click("Canvas/Opponent1/AvatarButton");
            Assert.Equal("10", Screen.TextOf("Canvas/Stickers/Grid/Sticker(Clone)/Price"));
            // The fourth sticker costs 50, more than the 40 points set next, so choosing it offers
            // the shop.
            Assert.Equal("50", Screen.TextOf("Canvas/Stickers/Grid/Sticker(Clone)#4/Price"));

            DevServer.SetInt("PlayerObjects", me, "Points", 40);
            Click("Canvas/Stickers/Grid/Sticker(Clone)#4");
            Assert.Equal("Not enough points. Would you like to buy more?", Screen.TextOf("Canvas/Choice/Text"));
            Click("Canvas/Choice/OKButton");
            Assert.True(Screen.Shown("Canvas/Shop"));
            Assert.Null(Sent("StickerSent"));

            Click("Canvas/Stickers/Grid/Sticker(Clone)");
            // The first sticker sends its record's sprite encoded as PNG.
            var png = UDB.RuntimeInstance.GetRecord<StickersRecord>(1).Sprite.texture.EncodeToPNG();
            var sent = MultiplayerSerializer.Deserialize<StickerData>((string)Sent("StickerSent")[0]);
            Assert.Equal(new object[] { me, "p2", png }, new object[] { sent.SenderId, sent.ReceiverId, sent.Sticker });
            // 40 minus the first sticker's price of 10 leaves 30.
            Assert.Equal(30, DevServer.GetInt("PlayerObjects", me, "Points"));
            Assert.Equal("Points: 30", Screen.TextOf("Canvas/Points"));
            Assert.False(Screen.Shown("Canvas/Stickers"));

            Deliver("StickerSent", Json(new StickerData("p2", "p3", png)));
            // The received sticker is shown at Opponent2's StickerPoint and is gone 3 seconds
            // later.
            Assert.Contains("Canvas/Opponent2/StickerPoint/Sticker <picture 64x64>", Screen.Look());
            Engine.RunFor(3f);
            Assert.Null(Screen.Find("Canvas/Opponent2/StickerPoint/Sticker"));

            Deliver("GameOver", Json(new GameOverData(false, 1, true, false, false)));
            Assert.Equal("Defeat! A player left the game. Team 2 wins with 0 points.", Screen.TextOf("Canvas/GameOver/Text"));
        }

        /// <summary>
        /// A launch with that many points, then the Multiplayer button: the room it joined, if any.
        /// </summary>
        private void Wait(int points)
        {
            Assert.True(Launcher.Launch());
            me = Container.Get<IPlayerProfile>().Id;
            DevServer.SetInt("PlayerObjects", me, "Points", points);
            Click("Canvas/MainMenu/MultiplayerButton");
            // SingleOrDefault leaves room null when too few points kept the button from joining a
            // game.
            room = DevServer.Rooms.SingleOrDefault(r => r.Type == "Game")?.Id;
        }

        /// <summary>
        /// The game starts: me and Cy (team "0") against Bob and Dee, my hand and Bob's dealt,
        /// the three of hearts and four of diamonds on the table, my turn.
        /// </summary>
        private void Deal(params int[] hand)
        {
            Deliver("GameStarted");
            var names = new[] { "Ann", "Bob", "Cy", "Dee" };
            // Teams alternate by seat: me and p3 get "0", and p2 and p4 get "1".
            Deliver("TeamsCreated", Json(new TeamsData(new[] { me, "p2", "p3", "p4" }.Select((id, i) => new PlayerData(id, names[i], names[i], (i % 2).ToString(), new byte[0])).ToList())));
            Deliver("CardsDistributed", Json(new CardsData(me, hand)));
            Deliver("CardsDistributed", Json(new CardsData("p2", new[] { 16, 17, 18, 19 })));
            Deliver("PlayerChanged", me);
            Deliver("TableChanged", Table(29, 43));
        }

        /// <summary>
        /// A message from the server to the game room, and the frames that take it in.
        /// </summary>
        private void Deliver(string type, params object[] parameters)
        {
            // Deliver must return 1 for the message to count as taken in, and the frames then get
            // half a second to handle it.
            Assert.Equal(1, DevServer.Deliver(room, type, parameters));
            Engine.RunFor(0.5f);
        }

        /// <summary>
        /// The values of the last message of that type the client sent, or null.
        /// </summary>
        private static object[] Sent(string type)
        {
            var message = DevServer.Sent.LastOrDefault(s => s.Message.Type == type)?.Message;
            // Unlike the lobby's helper, this one matches the type in any room.
            return message == null ? null : Enumerable.Range(0, (int)message.Count).Select(i => message[(uint)i]).ToArray();
        }

        private static int Count(string path)
        {
            // Counts the line for the path and its numbered copies, such as path#2 and path#3,
            // each followed by a space.
            return Screen.Look().Count(l => Regex.IsMatch(l, "^" + Regex.Escape(path) + "(#\\d+)? "));
        }

        private static string Json(object data)
        {
            return MultiplayerSerializer.Serialize(data);
        }

        /// <summary>
        /// A table of lone cards, as MultiplayerSerializer writes it.
        /// </summary>
        private static string Table(params int[] cards)
        {
            // Each card becomes a lone cell with no build, no forbidden player and no duplicate,
            // and its weight is taken from its record. The client writes lone cards the same way,
            // so the strings compare exactly.
            return Json(new TableData(cards.Select(c => new CellData(new[] { c }, false, string.Empty, false, UDB.RuntimeInstance.GetRecord<CardsRecord>(c).Weight)).ToList()));
        }
    }
}
