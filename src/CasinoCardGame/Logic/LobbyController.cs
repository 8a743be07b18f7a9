/*
 * Starts a multiplayer room when the connected-users window asks to invite players. The window's
 * button event is listened to from Awake and dropped in OnDestroy. SendInvitation drops it while a
 * request is pending and listens again when the request ends with a server error or too few
 * points. The request runs as a chain of server callbacks: a points check, then room creation,
 * then the invitations, leaving the lobby and putting a MultiplayerGameMode into the service
 * container.
 */
using System;
using System.Collections.Generic;
using CasinoCardGame.Data;
using CasinoCardGame.Data.Errors;
using CasinoCardGame.Logic.GameModes;
using CasinoCardGame.Logic.Profiles;
using CasinoCardGame.Logic.Server;
using CasinoCardGame.View.Gui.Windows;
using UnityEngine;
using UnityLibrary.Additions;
using UnityLibrary.Services;
using UnityLibrary.View;

namespace CasinoCardGame.Logic
{
    public sealed class LobbyController : MonoBehaviour
    {
        [SerializeField] private ConnectedUsersWindow connectedUsersWindow;
        [SerializeField] private InviteWindow inviteWindow;

        private void Awake()
        {
            ListenInvitationButton();
        }

        /// <summary>
        /// Drops the handler, so a window that outlives this controller no longer calls it.
        /// </summary>
        private void OnDestroy()
        {
            if (connectedUsersWindow != null)
            {
                connectedUsersWindow.InvitationButtonClicked -= SendInvitation;
            }
        }

        public void SendInvitation(IEnumerable<string> receiverIds, int botsCount = 0)
        {
            // A fresh GUID names each room. The same id goes to room creation and to every invite.
            var roomId = Guid.NewGuid().ToString();

            if (connectedUsersWindow != null)
            {
                // Unsubscribes before the server call, so a second click cannot start a second
                // room while this one is in progress; an answer that makes no room listens again.
                connectedUsersWindow.InvitationButtonClicked -= SendInvitation;
            }

            var lobby = Container.Get<GameLobby>();
            // Returns with the button still unsubscribed; only a later ListenInvitationButton call
            // listens to it again.
            if (lobby == null)
            {
                return;
            }

            var profile = Container.Get<IPlayerProfile>();

            Singletone<ServerPlatform>.Instance.Points(
                points =>
                    {
                        // A balance of zero or more lets the room be made; a negative one shows
                        // the insufficient-funds choice instead.
                        if (points >= 0)
                        {
                            Singletone<ServerPlatform>.Instance.CreateRoom(roomId,
                                conn =>
                                    {
                                        // receiverIds is read only here, after the room exists, so
                                        // a lazily built sequence is enumerated at this point and
                                        // not at the click.
                                        foreach (var receiverId in receiverIds)
                                        {
                                            lobby.InviteUser(receiverId, roomId);
                                        }

                                        // Leaves the lobby only after every invitation has been
                                        // sent.
                                        lobby.LeaveLobby();

                                        var names = profile.Name.Name.Split(new[] { ' ' });

                                        // The player's game name falls back from the stored
                                        // Facebook name to the saved nickname to "Guest", taking
                                        // the first one PlayerPrefs holds. botsCount is passed on
                                        // unchanged.
                                        var gameMode = new MultiplayerGameMode(
                                            new GamePlayerProfile(profile.Id,
                                                                  PlayerPrefs.GetString(ServerPlatform.FACEBOOK_NAME_KEY,
                                                                                        PlayerPrefs.GetString(
                                                                                            LoginController.NICK_KEY, "Guest"))),
                                            conn, botsCount);

                                        // AddOrReplace lets this game mode take the place of one
                                        // from an earlier room in the container.
                                        Container.AddOrReplace(gameMode);
                                        Singletone<Displayer>.Instance.Display(new MessageWindow.MessageWindowData(PhraseId.WaitingMessage, false));
                                    },
                                error =>
                                    {
                                        // Room creation failed: shows a connection error, logs it
                                        // and listens to the button again so the player can retry.
                                        Singletone<Displayer>.Instance.Display(new MessageWindow.MessageWindowData(PhraseId.BadConnectionMessage, true));
                                        Debug.LogError("Failed: " + error.Message);
                                        ListenInvitationButton();
                                    });
                        }
                        else
                        {
                            // Listens again before showing the choice. Both of its buttons only
                            // hide the choice window.
                            ListenInvitationButton();
                            Singletone<Displayer>.Instance.Display(
                                new ChoiceWindow.ChoiceData(PhraseId.InsufficientfundsMessage,
                                            PhraseId.YesPleaseButton,
                                            PhraseId.NoThanksButton,
                                            () =>
                                            {
                                                Singletone<Displayer>.Instance.
                                                    Hide(typeof(ChoiceWindow.ChoiceData));
                                            },
                                            () =>
                                            {
                                                Singletone<Displayer>.Instance.
                                                    Hide(typeof(ChoiceWindow.ChoiceData));
                                            }));
                        }
                    },
                error =>
                    {
                        // The points request itself failed, handled the same way as a failed room
                        // creation.
                        Singletone<Displayer>.Instance.Display(new MessageWindow.MessageWindowData(PhraseId.BadConnectionMessage, true));
                        Debug.LogError("Failed: " + error.Message);
                        ListenInvitationButton();
                    });
        }

        /// <summary>
        /// Listens to the invitation button: from Awake, and again after an invitation that made
        /// no room.
        /// </summary>
        private void ListenInvitationButton()
        {
            if (connectedUsersWindow != null)
            {
                connectedUsersWindow.InvitationButtonClicked += SendInvitation;
            }
        }
    }
}
