using System.Collections.Generic;
using CasinoCardGame.Data;
using CasinoCardGame.Logic;
using CasinoCardGame.View.Gui;
using CasinoCardGame.View.Gui.Viewers;
using CasinoCardGame.View.Gui.Windows;
using UnityEngine;
using UnityEngine.UI;
using static Host.Kit;

namespace Host
{
    /// <summary>
    /// The game's three scenes, built in code as Unity would load them from the scene files:
    /// scripts sit on their own root objects, visuals under "Canvas". Roots are built inactive,
    /// their fields set, then activated, so every Awake sees its fields.
    /// </summary>
    public static class Scenes
    {
        public const string Init = "Init";
        public const string MainMenu = "MainMenu";
        public const string Game = "Game";

        /// <summary>
        /// Registers Init (0), MainMenu (1) and Game (2) in build order.
        /// </summary>
        public static void Register()
        {
            Engine.RegisterScene(Init, BuildInit);
            Engine.RegisterScene(MainMenu, BuildMainMenu);
            Engine.RegisterScene(Game, BuildGame);
        }

        private static readonly List<GameObject> roots = new List<GameObject>();

        private static GameObject canvas;

        private static void Begin()
        {
            roots.Clear();
            canvas = Root("Canvas");
        }

        /// <summary>
        /// A script on its own root object, named after it.
        /// </summary>
        private static T Script<T>(string name = null) where T : Component
        {
            var go = Root(name ?? typeof(T).Name);
            roots.Add(go);
            return go.AddComponent<T>();
        }

        private static void End()
        {
            canvas.SetActive(true);
            roots.ForEach(r => r.SetActive(true));
        }

        private static void BuildInit()
        {
            Begin();
            Script<Initializer>();
            Script<Saver>().Set("guestIcon", new Texture2D(64, 64) { name = "guest" });
            Script<OpenIABLogic>();
            Script<TestInvites>();
            End();
        }

        private static void BuildMainMenu()
        {
            Begin();
            Script<TextController>();
            var menu = Script<MainMenuWindow>();
            var points = Points();
            var shop = Shop();
            Message(out GameObject messageVisuals);
            Label(messageVisuals, "PlayerCount", PhraseId.None);
            Btn(messageVisuals, "CloseButton", PhraseId.None, "Close", menu.CloseWaitingWindow);
            Choice();

            // Connected users, with the loading spinner and the two user rows.
            var users = Script<ConnectedUsersWindow>();
            var loading = Script<LoadingWindow>();
            var loadingVisuals = Obj(canvas, "Loading");
            loading.Set("progress", Img(loadingVisuals, "Spinner", Blank("spinner"))).Set("objectsToHide", loadingVisuals);
            var usersVisuals = Obj(canvas, "Users");
            var guests = Obj(usersVisuals, "Guests");
            var facebook = Obj(usersVisuals, "Facebook");
            Btn(usersVisuals, "GuestsTab", PhraseId.GuestButton, "", () => users.SwitchUsers(false));
            Btn(usersVisuals, "FacebookTab", PhraseId.FacebookButton, "", () => users.SwitchUsers(true), users.OnFacebookButtonClicked);
            Btn(usersVisuals, "CloseButton", PhraseId.BackButton, "Back", users.Hide);
            var guestContent = Obj(guests, "Content");
            Btn(guests, "BotsButton", PhraseId.None, "Bots", users.BotsActivity);
            Btn(guests, "InviteButton", PhraseId.None, "Invite", users.OnInvitationButtonClicked);
            var facebookContent = Obj(facebook, "Content");
            var loadMore = Btn(facebook, "LoadMoreButton", PhraseId.None, "Load more", users.LoadMore);
            Btn(facebook, "InviteButton", PhraseId.None, "Invite", users.OnInvitationToGameButtonClicked);
            facebook.transform.localScale = Vector3.zero;
            users.Window(usersVisuals)
                .Set("simpleUserProfile", UserRow("GuestUser"))
                .Set("facebookUserProfile", UserRow("FacebookUser"))
                .Set("contentSimpleUsers", guestContent)
                .Set("contentFacebookUsers", facebookContent)
                .Set("loadMoreButton", loadMore.gameObject)
                .Set("facebookUsers", facebook.transform)
                .Set("guestsUsers", guests.transform)
                .Set("loadingWindow", loading);

            var invite = Script<InviteWindow>();
            var inviteVisuals = Obj(canvas, "Invite", false);
            invite.Set("objectsToHide", inviteVisuals)
                .Set("connectedUsersWindow", users)
                .Set("text", Label(inviteVisuals, "Text", PhraseId.None));
            Btn(inviteVisuals, "AcceptButton", PhraseId.None, "Accept", invite.OnAcceptButton);
            Btn(inviteVisuals, "CancelButton", PhraseId.None, "Cancel", invite.OnCancel);
            Script<LobbyController>().Set("connectedUsersWindow", users).Set("inviteWindow", invite);

            var login = Script<LoginWindow>();
            var loginVisuals = Obj(canvas, "Login");
            var input = Add<InputField>(loginVisuals, "NameInput");
            login.Window(loginVisuals).Set("nameInput", input).Set("placeholder", Label(input.gameObject, "Placeholder", PhraseId.None));
            Btn(loginVisuals, "OKButton", PhraseId.None, "OK", login.ChooseName);
            var loginController = Script<LoginController>().Set("loginWindow", login);

            // The menu itself, shown by MainMenuWindow once the lobby is joined.
            var visuals = Obj(canvas, "MainMenu");
            Btn(visuals, "PracticeButton", PhraseId.PracticeModeButton, "", menu.OnPracticeButtonClicked);
            Btn(visuals, "AIButton", PhraseId.AIModeButton, "", menu.OnAIButtonClicked);
            Btn(visuals, "MultiplayerButton", PhraseId.MultiplayerModeButton, "", menu.OnMultiplayerButtonClicked);
            Btn(visuals, "ShopButton", PhraseId.ShopButton, "", menu.OnShopButtonClicked);
            Btn(visuals, "AddPointsButton", PhraseId.None, "+100", menu.OnAddPointsClicked);
            Btn(visuals, "EnglishButton", PhraseId.None, "English", menu.OnEnglishButtonClicked);
            Btn(visuals, "SpanishButton", PhraseId.None, "Español", menu.OnSpanishButtonClicked);
            var usersButton = Btn(visuals, "UsersButton", PhraseId.None, "Players online", menu.OnConnectedUsers);
            Btn(visuals, "NicknameButton", PhraseId.None, "Nickname", loginController.ChangeNickname);
            var fbButton = Btn(visuals, "FacebookButton", PhraseId.FacebookButton, "", menu.OnFacebookButtonClicked);
            fbButton.gameObject.SetActive(false);
            var panel = Obj(canvas, "Panel", false);
            Label(panel, "Text", PhraseId.LoadingMessage);
            menu.Window(visuals)
                .Set("shop", shop)
                .Set("fbButton", fbButton.gameObject)
                .Set("panel", panel)
                .Set("usersGetButton", usersButton)
                .Set("connectedUsers", users)
                .Set("loginController", loginController)
                .Set("pointsViewer", points);
            End();
        }

        private static void BuildGame()
        {
            Begin();
            var text = Script<TextController>();
            var game = Script<GameController>();
            var card = CardPrefab();
            var cell = Engine.CreatePrefab("Cell");
            cell.AddComponent<Image>();
            var cellViewer = cell.AddComponent<CellViewer>();
            cell.AddComponent<Button>().onClick.AddListener(cellViewer.OnClicked);
            cellViewer.Set("totalWeightText", Label(cell, "Weight", PhraseId.None))
                .Set("viewerPrefab", card)
                .Set("grid", Add<GridLayoutGroup>(cell, "Cards"));

            var table = Add<TableViewer>(canvas, "Table");
            table.Set("viewerPrefab", cellViewer).Set("grid", table.gameObject.AddComponent<GridLayoutGroup>());

            var stickers = Script<StickersWindow>();
            var stickersVisuals = Obj(canvas, "Stickers");
            var sticker = Engine.CreatePrefab("Sticker");
            var stickerViewer = sticker.AddComponent<StickerViewer>();
            sticker.AddComponent<Button>().onClick.AddListener(stickerViewer.OnStickerButtonClicked);
            stickerViewer.Set("image", sticker.AddComponent<Image>()).Set("text", Label(sticker, "Price", PhraseId.None));
            stickers.Window(stickersVisuals).Set("viewerPrefab", stickerViewer).Set("grid", Add<GridLayoutGroup>(stickersVisuals, "Grid"));
            Btn(stickersVisuals, "BackButton", PhraseId.BackButton, "Back", stickers.Hide);

            var player = Seat("Player", card, true);
            var opponents = new List<GamePlayerProfileViewer>();
            var opponentButtons = new List<Button>();
            for (int i = 1; i <= 3; i++)
            {
                var opponent = Seat("Opponent" + i, card, false);
                opponents.Add(opponent);
                var avatar = Btn(opponent.gameObject, "AvatarButton", PhraseId.None, "", () => game.OnPlayerButtonClicked(opponent), stickers.Show);
                avatar.GetComponent<Image>().sprite = Blank("avatar");
                opponentButtons.Add(avatar);
            }
            var teams = new List<TeamViewer>();
            for (int i = 1; i <= 2; i++)
            {
                var team = Add<TeamViewer>(canvas, "Team" + i);
                var pile = Add<PileViewer>(team.gameObject, "Pile");
                pile.Set("viewerPrefab", card).Set("grid", pile.gameObject.AddComponent<GridLayoutGroup>());
                var icons = new List<Image> { Img(team.gameObject, "Player1"), Img(team.gameObject, "Player2") };
                icons.ForEach(icon => icon.enabled = false);
                team.Set("teamName", Label(team.gameObject, "Name", PhraseId.TeamNameText))
                    .Set("guestIcon", Blank("guest"))
                    .Set("pileViewer", pile)
                    .Set("players", icons);
                teams.Add(team);
            }

            var moves = Obj(canvas, "Moves");
            Button Move(string name, PhraseId phrase, UnityEngine.Events.UnityAction handler)
            {
                var button = Btn(moves, name, phrase, "", handler);
                button.gameObject.SetActive(false);
                return button;
            }
            Btn(canvas, "MainMenuButton", PhraseId.MainMenuButton, "", game.OnMainMenuButtonClicked);

            var chat = Script<ChatWindow>();
            var chatVisuals = Obj(canvas, "Chat");
            var chatPanel = Obj(chatVisuals, "Panel");
            chatPanel.transform.localPosition = new Vector3(0f, -989f, 0f);
            var chatInput = Add<InputField>(chatPanel, "Input");
            var chatLine = Engine.CreatePrefab("ChatLine").AddComponent<Text>();
            chat.Window(chatVisuals)
                .Set("chatMessage", Label(chatPanel, "Title", PhraseId.None, "Chat"))
                .Set("inputField", chatInput)
                .Set("input", chatInput)
                .Set("content", (RectTransform)Obj(chatPanel, "Messages").transform)
                .Set("chatLine", chatLine)
                .Set("movableObject", chatPanel.transform)
                .Set("openButton", Btn(chatVisuals, "OpenButton", PhraseId.None, "Chat", chat.OpenChat));
            Btn(chatPanel, "SendButton", PhraseId.None, "Send", chat.SendMessage);
            Btn(chatPanel, "CloseButton", PhraseId.None, "Close", chat.CloseChat);

            game.Set("playerViewer", player)
                .Set("oponentsViewers", opponents)
                .Set("opponentsButtons", opponentButtons)
                .Set("teamsPilesViewers", teams)
                .Set("trailButton", Move("TrailButton", PhraseId.TrailButton, game.OnTrailButtonClicked))
                .Set("captureButton", Move("CaptureButton", PhraseId.CaptureButton, game.OnCaptureButtonClicked))
                .Set("constructButton", Move("ConstructButton", PhraseId.ConstructButton, game.OnConstructButtonClicked))
                .Set("duplicateButton", Move("DuplicateButton", PhraseId.DuplicateButton, game.OnDuplicateButtonClicked))
                .Set("stickersWindow", stickers)
                .Set("textController", text)
                .Set("chatWindow", chat);

            var quick = Script<QuickMessageViewer>();
            var quickVisuals = Obj(canvas, "QuickMessage");
            quick.Window(quickVisuals).Set("messageText", Label(quickVisuals, "Text", PhraseId.TurnChangingMessage));

            var round = Script<RoundOverWindow>();
            var roundVisuals = Obj(canvas, "RoundOver");
            var columns = new List<RoundOverWindowColumnViewer>();
            round.Window(roundVisuals)
                .Set("roundOverText", Label(roundVisuals, "Header", PhraseId.RoundOverHeader))
                .Set("typeText", Label(roundVisuals, "Type", PhraseId.TypeText))
                .Set("checksText", Label(roundVisuals, "Checks", PhraseId.ChecksText))
                .Set("totalText", Label(roundVisuals, "Total", PhraseId.TotalText))
                .Set("newRoundButtonText", Btn(roundVisuals, "NewRoundButton", PhraseId.NewRoundButton, "", round.OnNewRoundButtonClicked).GetComponentInChildren<Text>(true))
                .Set("columns", columns);
            for (int i = 1; i <= 2; i++)
            {
                var column = Add<RoundOverWindowColumnViewer>(roundVisuals, "Column" + i);
                column.Set("playerNameText", Label(column.gameObject, "Name", PhraseId.TeamNameText));
                var scores = new List<Text>();
                foreach (var score in new[] { "Cards", "Spades", "Ten", "Two", "Aces", "Checks", "Total" })
                {
                    scores.Add(Label(column.gameObject, score, PhraseId.None));
                }
                column.Set("scoreTexts", scores);
                columns.Add(column);
            }

            var over = Script<GameOverWindow>();
            var overVisuals = Obj(canvas, "GameOver");
            over.Window(overVisuals)
                .Set("text", Label(overVisuals, "Text", PhraseId.None))
                .Set("mainMenuButtonText", Btn(overVisuals, "MainMenuButton", PhraseId.MainMenuButton, "", over.OnMainMenuButtonClicked).GetComponentInChildren<Text>(true));

            Script<StickerLogic>();
            Script<AdMobController>();
            Message(out _);
            Choice();
            Shop();
            Points();
            End();
        }

        /// <summary>
        /// A seat: name, hand, step timer and sticker anchor.
        /// </summary>
        private static GamePlayerProfileViewer Seat(string name, CardViewer card, bool showHand)
        {
            var seat = Add<GamePlayerProfileViewer>(canvas, name);
            var hand = Add<HandViewer>(seat.gameObject, "Hand");
            hand.Set("viewerPrefab", card).Set("grid", hand.gameObject.AddComponent<GridLayoutGroup>()).Set("showPlayerHand", showHand);
            var timer = Add<StepTimerViewer>(seat.gameObject, "Timer");
            timer.Set("hideOnAwake", true).Set("timeText", Label(timer.gameObject, "Time", PhraseId.None))
                .Set("timeSlider", timer.gameObject.AddComponent<Slider>())
                .Set("fillArea", Img(timer.gameObject, "Fill"));
            return seat.Set("nameText", Label(seat.gameObject, "Name", PhraseId.None))
                .Set("handViewer", hand)
                .Set("stepTimerViewer", timer)
                .Set("stickerPoint", Obj(seat.gameObject, "StickerPoint").transform);
        }

        /// <summary>
        /// The card prefab of hands, piles and cells: its image is the card, its button chooses it.
        /// </summary>
        private static CardViewer CardPrefab()
        {
            var card = Engine.CreatePrefab("Card");
            var viewer = card.AddComponent<CardViewer>();
            var button = card.AddComponent<Button>();
            button.onClick.AddListener(viewer.OnClicked);
            return viewer.Set("backgroundImage", card.AddComponent<Image>()).Set("selectionButton", button);
        }

        /// <summary>
        /// A user row of the connected-users lists: icon, name, and a button choosing it.
        /// </summary>
        private static GameObject UserRow(string name)
        {
            var row = Engine.CreatePrefab(name);
            row.AddComponent<Image>().sprite = Blank("user");
            var invitation = row.AddComponent<InvitationData>();
            row.AddComponent<Button>().onClick.AddListener(invitation.InviteActivity);
            Label(row, "Name", PhraseId.None);
            return row;
        }

        private static PointsViewer Points()
        {
            var points = Add<PointsViewer>(canvas, "Points");
            var label = points.gameObject.AddComponent<Text>();
            label.ChangePhraseId(PhraseId.PointsText);
            return points.Set("hideOnAwake", true).Set("pointsText", label);
        }

        private static ShopWindow Shop()
        {
            var shop = Script<ShopWindow>();
            var visuals = Obj(canvas, "Shop");
            var item = Engine.CreatePrefab("ShopItem");
            var viewer = item.AddComponent<ShopItemViewer>();
            viewer.Set("pointsText", Label(item, "Points", PhraseId.ShopItemDescription))
                .Set("coinImage", Img(item, "Coin"))
                .Set("priceText", Label(item, "Price", PhraseId.ShopItemPrice));
            Btn(item, "BuyButton", PhraseId.None, "Buy", viewer.OnBuyButtonClicked);
            shop.Window(visuals).Set("viewerPrefab", viewer).Set("grid", Add<GridLayoutGroup>(visuals, "Grid"));
            Btn(visuals, "BackButton", PhraseId.BackButton, "Back", shop.Hide);
            return shop;
        }

        private static MessageWindow Message(out GameObject visuals)
        {
            var message = Script<MessageWindow>();
            visuals = Obj(canvas, "Message");
            return message.Window(visuals)
                .Set("messageText", Label(visuals, "Text", PhraseId.None))
                .Set("button", Btn(visuals, "OKButton", PhraseId.None, "OK", message.Hide));
        }

        private static void Choice()
        {
            var choice = Script<ChoiceWindow>();
            var visuals = Obj(canvas, "Choice");
            choice.Window(visuals)
                .Set("message", Label(visuals, "Text", PhraseId.None))
                .Set("OKText", Btn(visuals, "OKButton", PhraseId.YesPleaseButton, "", choice.OnOKButtonClicked).GetComponentInChildren<Text>(true))
                .Set("cancelText", Btn(visuals, "CancelButton", PhraseId.NoThanksButton, "", choice.OnCancelButtonClicked).GetComponentInChildren<Text>(true));
        }
    }
}
