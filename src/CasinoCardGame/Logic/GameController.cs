/*
 * Runs one card game scene. Start gets an IGameMode, attaches this controller's handlers to its
 * availability, turn, round and game-over events, and begins it. The mode then reports state back
 * through those handlers, which toggle the four action buttons, refresh the profile and team
 * viewers and open the round-over or game-over window, while the button methods pass clicks into
 * the mode. Sticker sending and receiving is wired only when the mode is a MultiplayerGameMode,
 * and FinishGame ends the mode and replaces it in Container before leaving the scene.
 */
namespace CasinoCardGame.Logic
{
    using CasinoCardGame.Data;
    using CasinoCardGame.Data.Records;
    using CasinoCardGame.Logic.GameModes;
    using CasinoCardGame.Logic.Profiles;
    using CasinoCardGame.Logic.Team;
    using CasinoCardGame.View.Gui.Viewers;
    using CasinoCardGame.View.Gui.Windows;
    using CasinoCardGameServer.Serialization;
    using ValviLix.UnityDatabase;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;
    using UnityEngine.UI;
    using UnityLibrary.Additions;
    using UnityLibrary.Services;
    using UnityLibrary.View;

    public sealed class GameController : MonoBehaviour
    {
        [SerializeField]
        private GamePlayerProfileViewer playerViewer;

        [SerializeField]
        private List<GamePlayerProfileViewer> oponentsViewers;

        [SerializeField]
        private List<Button> opponentsButtons;

        [SerializeField]
        private List<TeamViewer> teamsPilesViewers;

        [SerializeField]
        private Button trailButton;

        [SerializeField]
        private Button captureButton;

        [SerializeField]
        private Button constructButton;

        [SerializeField]
        private Button duplicateButton;

        [SerializeField]
        private StickersWindow stickersWindow;

        [SerializeField]
        private TextController textController;

        [SerializeField]
        private ChatWindow chatWindow;
        
        /// <summary>
        /// Set in GameModeInitialization; every button method and handler calls through it, so none
        /// of them can work before Start has run.
        /// </summary>
        private IGameMode gameMode;

        /// <summary>
        /// Refers to the same object as gameMode when that mode is multiplayer, otherwise null;
        /// chat and sticker calls go through this typed reference.
        /// </summary>
        private MultiplayerGameMode multiplayerGameMode;

        /// <summary>
        /// Profile id of the sticker recipient, set by OnPlayerButtonClicked; it stays empty until
        /// an opponent button is pressed.
        /// </summary>
        private string receiverId = string.Empty;

        /// <summary>
        /// Static, so the list belongs to the type and outlives any one controller or scene.
        /// </summary>
        public static List<PlayerData> invitableFriends = new List<PlayerData>();

        /// <summary>
        /// Maps profile ids to the transforms where stickers appear; filled once, on the first
        /// received sticker, and then handed to the multiplayer mode.
        /// </summary>
        private Dictionary<string, Transform> points = new Dictionary<string, Transform>();

        private void Start()
        {
            this.GameModeInitialization();
            this.textController.SetText(PhraseId.MainMenuButton);
        }

        private void GameModeInitialization()
        {
            // Detaches from any earlier mode first, so running initialization again does not leave
            // handlers attached to a stale mode or attached twice.
            if (this.gameMode != null)
            {
                this.gameMode.TrailAvailable -= this.OnTrailAvaliable;
                this.gameMode.CaptureAvailable -= this.OnCaptureAvailable;
                this.gameMode.ConstructAvailable -= this.OnConstructAvailable;
                this.gameMode.DuplicateAvailable -= this.OnDuplicateAvailable;
                this.gameMode.PlayerChanged -= this.OnPlayerChanged;
                this.gameMode.RoundIsOver -= this.OnRoundIsOver;
                this.gameMode.GameIsOver -= this.OnGameOver;
            }

            // Asks Container for the IGameMode and supplies a four-player practice mode with ids
            // "1" to "4"; Container decides which instance is returned.
            this.gameMode = Container.Get<IGameMode>(new PracticeGameMode(new List<IGamePlayerProfile>
            {
                new GamePlayerProfile("1", "Player 1"),
                new GamePlayerProfile("2", "Player 2"),
                new GamePlayerProfile("3", "Player 3"),
                new GamePlayerProfile("4", "Player 4")
            }));
            this.gameMode.TrailAvailable += this.OnTrailAvaliable;
            this.gameMode.CaptureAvailable += this.OnCaptureAvailable;
            this.gameMode.ConstructAvailable += this.OnConstructAvailable;
            this.gameMode.DuplicateAvailable += this.OnDuplicateAvailable;
            this.gameMode.PlayerChanged += this.OnPlayerChanged;
            this.gameMode.RoundIsOver += this.OnRoundIsOver;
            this.gameMode.GameIsOver += this.OnGameOver;
            // Begin is called only after every handler is attached, so any events it raises are
            // received.
            this.gameMode.Begin();
            if (!(this.gameMode is MultiplayerGameMode))
            {
                if (this.multiplayerGameMode != null)
                {
                    this.multiplayerGameMode.StickerReceived -= this.OnStickerReceieved;
                    this.multiplayerGameMode = null;
                }

                // Outside multiplayer, the opponent buttons used to pick a sticker target are
                // switched off and hidden, both the Button and its Image.
                foreach (Button b in this.opponentsButtons)
                {
                    b.enabled = false;
                    b.GetComponent<Image>().enabled = false;
                }
            }
            else
            {
                this.multiplayerGameMode = this.gameMode as MultiplayerGameMode;
                this.multiplayerGameMode.SetChatWindow(this.chatWindow);
                this.multiplayerGameMode.StickerReceived += this.OnStickerReceieved;
            }
        }

        public void OnTrailButtonClicked()
        {
            this.gameMode.Trail();
        }

        public void OnCaptureButtonClicked()
        {
            this.gameMode.Capture();
        }

        public void OnConstructButtonClicked()
        {
            this.gameMode.Construct();
        }

        public void OnDuplicateButtonClicked()
        {
            this.gameMode.Duplicate();
        }

        /// <summary>
        /// Choosing an opponent only records its id; nothing is sent until SendSticker runs.
        /// </summary>
        public void OnPlayerButtonClicked(GamePlayerProfileViewer viewer)
        {
            this.receiverId = viewer.ProfileId;
        }

        public void OnMainMenuButtonClicked()
        {
            this.FinishGame();
        }
        
        public void SendSticker(int stickerId)
        {
            // Looks up the sticker record by id in the runtime database, encodes its sprite's
            // texture as PNG bytes and sends them to receiverId.
            this.multiplayerGameMode.SendSticker(this.receiverId, UDB.RuntimeInstance.GetRecord<StickersRecord>(stickerId).Sprite.texture.EncodeToPNG());
            if (this.stickersWindow != null)
            {
                this.stickersWindow.Hide();
            }
        }

        private void OnStickerReceieved()
        {
            // The map is built only while it is empty. Our own viewer goes first, then each
            // opponent viewer whose id is a player in some team, with repeated ids skipped: two
            // opponent viewers showing id "3" give one entry.
            if (!this.points.Any() && this.multiplayerGameMode != null)
            {
                this.points.Add(this.playerViewer.ProfileId, this.playerViewer.StickerPoint);
                foreach (GamePlayerProfileViewer oponentViewer in this.oponentsViewers)
                {
                    if (this.gameMode.Teams.Any(t => t.Players.Any(p => p == oponentViewer.ProfileId)))
                    {
                        if (!this.points.Keys.Contains(oponentViewer.ProfileId))
                        {
                            this.points.Add(oponentViewer.ProfileId, oponentViewer.StickerPoint);
                        }
                    }
                }
                this.multiplayerGameMode.SetPoints(this.points);
            }
        }

        private void OnTrailAvaliable(bool avaliable)
        {
            // Each availability handler shows or hides its button and, when showing it, passes the
            // button's child Text to textController.
            this.trailButton.SetActive(avaliable);
            if (avaliable)
            {
                this.textController.SetText(this.trailButton.GetComponentInChildren<Text>());
            }
        }

        private void OnCaptureAvailable(bool avaliable)
        {
            this.captureButton.SetActive(avaliable);
            if (avaliable)
            {
                this.textController.SetText(this.captureButton.GetComponentInChildren<Text>());
            }
        }

        private void OnConstructAvailable(bool avaliable)
        {
            this.constructButton.SetActive(avaliable);
            if (avaliable)
            {
                this.textController.SetText(this.constructButton.GetComponentInChildren<Text>());
            }
        }

        private void OnDuplicateAvailable(bool avaliable)
        {
            this.duplicateButton.SetActive(avaliable);
            if (avaliable)
            {
                this.textController.SetText(this.duplicateButton.GetComponentInChildren<Text>());
            }
        }

        private void OnPlayerChanged(IGamePlayerProfile playingPlayer, IGamePlayerProfile ourProfile, IEnumerable<IGamePlayerProfile> oponents)
        {
            // Announces whose turn it is with a quick message before refreshing the viewers.
            Singletone<Displayer>.Instance.Display(new QuickMessageViewer.QuickMessageViewerData(playingPlayer.Name));
            this.playerViewer.Show(ourProfile);
            // Opponents and viewers are paired by index. With three viewers and two opponents, the
            // third viewer keeps whatever it showed before, and opponents beyond the viewer count
            // are not shown.
            for (int i = 0; i < this.oponentsViewers.Count; i++)
            {
                IGamePlayerProfile profile = oponents.ElementAtOrDefault(i);
                GamePlayerProfileViewer viewer = this.oponentsViewers.ElementAtOrDefault(i);

                if (viewer != null && profile != null)
                {
                    viewer.Show(profile);
                }
            }
            // Teams are paired with pile viewers by index in the same way.
            for (int i = 0; i < this.gameMode.Teams.Count(); i++)
            {
                ITeam team = this.gameMode.Teams.ElementAtOrDefault(i);
                TeamViewer viewer = this.teamsPilesViewers.ElementAtOrDefault(i);

                if (viewer != null && team != null)
                {
                    viewer.Show(team);
                }
            }
        }

        private void OnRoundIsOver()
        {
            // The window's callback begins the next round on the same mode object.
            Singletone<Displayer>.Instance.Display(new RoundOverWindow.RoundOverWindowData(this.gameMode.Teams, () =>
            {
                this.gameMode.Begin();
            }));
        }

        private void FinishGame()
        {
            // After ending the mode, an InvalidGameMode replaces it in Container, so later lookups
            // do not return the finished mode.
            this.gameMode.End();
            Container.AddOrReplace(new InvalidGameMode());
            // When an interstitial controller is in the scene, only the interstitial is shown here
            // and no scene is loaded; otherwise MainMenu loads at once.
            AdMobController controller = GameObject.FindObjectOfType<AdMobController>();
            if (controller != null)
            {
                controller.ShowInterstitial();
            }
            else
            {
                Application.LoadLevel("MainMenu");
            }
        }

        private void OnGameOver(GameOverResults result, ITeam victor, PhraseId winCondition)
        {
            // FinishGame is the window's callback, so closing it leaves the game.
            Singletone<Displayer>.Instance.Display(new GameOverWindow.GameOverWindowData(result, victor, winCondition, FinishGame));
        }

        public void Pause(Action callback)
        {
            this.StartCoroutine(this.StartPause(callback));
        }

        private IEnumerator StartPause(Action callback)
        {
            // Waits three seconds of scaled game time, then hands the callback to EventSender.
            yield return new WaitForSeconds(3);
            EventSender.SendEvent(callback);
        }
    }
}
