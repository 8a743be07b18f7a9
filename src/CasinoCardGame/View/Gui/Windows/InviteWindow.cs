/*
 * Shows an incoming game invitation and turns the player's answer into a multiplayer join. The
 * lobby's invite event is wired to Show once the server platform reports a lobby entry. Show
 * records the sender and room, fills in the prompt and stops listening for invites. Accepting
 * first asks the server for the player's points. With at least 100 points it joins the invite's
 * room, reports the acceptance and registers a MultiplayerGameMode; with fewer it offers a funds
 * prompt. Cancel, too few points or a failed points request turn listening back on.
 */
using System;
using CasinoCardGame.Data;
using CasinoCardGame.Data.Errors;
using CasinoCardGame.Logic;
using CasinoCardGame.Logic.GameModes;
using CasinoCardGame.Logic.Profiles;
using CasinoCardGame.Logic.Server;
using PlayerIOClient;
using UnityEngine;
using UnityEngine.UI;
using UnityLibrary;
using UnityLibrary.Additions;
using UnityLibrary.Services;
using UnityLibrary.View;

namespace CasinoCardGame.View.Gui.Windows
{
    /// <summary>
    /// Pop-up for an incoming game invitation. It listens for one invite at a time: the lobby
    /// handler is removed when an invite is shown and added back when the player cancels or the
    /// accepted invite joins no game.
    /// </summary>
    public sealed class InviteWindow : MonoBehaviour
    {
        [SerializeField]
        private GameObject objectsToHide;

        [SerializeField]
        private ConnectedUsersWindow connectedUsersWindow;

        [SerializeField]
        private Text text;

        /// <summary>
        /// Taken from the Container on lobby entry. Show, OnAcceptButton and OnCancel use it
        /// without a null check, so they depend on OnLobby having run and found a lobby.
        /// </summary>
        private GameLobby lobby;
        /// <summary>
        /// Sender and room of the invite on screen. The accept callbacks read these after the
        /// window has already closed.
        /// </summary>
        private string senderId = string.Empty;
        private string roomId = string.Empty;

        private void Awake()
        {
            Singletone<ServerPlatform>.Instance.OnLobbyEnter += OnLobby;
        }

        private void OnDestroy()
        {
            Singletone<ServerPlatform>.Instance.OnLobbyEnter -= OnLobby;
            // OnLobby may never have run, or may have found no lobby, so the field can still be
            // null here.
            if (lobby != null)
            {
                lobby.InviteGot -= Show;
            }
        }

        private void OnLobby()
        {
            lobby = Container.Get<GameLobby>();
            if (lobby != null)
            {
                lobby.InviteGot += Show;
            }
        }

        public void Show(string name, string id, string roomId)
        {
            this.roomId = roomId;
            senderId = id;

            if (text != null)
            {
                text.text = string.Format("{0} has invited you to a game. Do You want to play?", name);
            }

            // Stops listening so a later invite cannot overwrite senderId and roomId while this
            // one is being answered.
            lobby.InviteGot -= Show;
            GameObjectHelper.SetActive(objectsToHide, true);
        }

        private void Hide()
        {
            GameObjectHelper.SetActive(objectsToHide, false);
        }

        public void OnAcceptButton()
        {
            var profile = Container.Get<IPlayerProfile>();
            Singletone<ServerPlatform>.Instance.Points(points =>
            {
                // The threshold is inclusive: 100 points joins the room, while 99 falls through to
                // the funds prompt.
                if (points >= 100)
                {
                    Singletone<Displayer>.Instance.Display(
                            new MessageWindow.MessageWindowData(PhraseId.LoadingMessage, false));

                    Singletone<ServerPlatform>.Instance.CreateOrJoinRoom(roomId,
                            connection =>
                            {
                                lobby.InvitationAccepted(senderId);
                                var names = profile.Name.Name.Split(' ');
                                // The player name is the stored Facebook name, else the stored
                                // nick, else "Guest". The id comes from the profile read when the
                                // button was pressed.
                                var multiplayerGameMode = new MultiplayerGameMode(
                                        new GamePlayerProfile(profile.Id,
                                                PlayerPrefs.GetString(ServerPlatform.FACEBOOK_NAME_KEY,
                                                        PlayerPrefs.GetString(LoginController.NICK_KEY, "Guest"))),
                                        connection);

                                Container.AddOrReplace(multiplayerGameMode);
                                Singletone<Displayer>.Instance.Display(
                                            new MessageWindow.MessageWindowData(PhraseId.WaitingMessage, false));

                                Hide();
                            });
                }
                else
                {
                    lobby.InviteGot += Show;
                    // Both buttons of this prompt only close it; neither of them opens a shop.
                    Singletone<Displayer>.Instance.Display(
                                new ChoiceWindow.ChoiceData(PhraseId.InsufficientfundsMessage,
                                        PhraseId.YesPleaseButton,
                                        PhraseId.NoThanksButton,
                                        () => Singletone<Displayer>.Instance.Hide(typeof(ChoiceWindow.ChoiceData)),
                                        () => Singletone<Displayer>.Instance.Hide(typeof(ChoiceWindow.ChoiceData))));
                }
            },
            error =>
            {
                lobby.InviteGot += Show;
                Singletone<Displayer>.Instance.Display(
                            new MessageWindow.MessageWindowData(PhraseId.BadConnectionMessage, true));
                Debug.LogError("Failed: " + error.Message);
            });

            // The window closes right after the points request is sent; invites are heard again
            // only when no join starts, so a second invite cannot change the sender or room.
            GameObjectHelper.SetActive(objectsToHide, false);
        }

        public void OnCancel()
        {
            GameObjectHelper.SetActive(objectsToHide, false);
            // Listening resumes only after the pop-up has been switched off.
            lobby.InviteGot += Show;
        }
    }
}
