/*
 * Drives the main menu. On start it loads the player's points, reveals the Facebook button when
 * there is no Facebook login, and joins the lobby before showing itself. The buttons choose a game
 * mode, switch the menu language, add points, open the shop or link a Facebook account. A chosen
 * game mode is put in the Container before a scene load or room join. Server calls are
 * asynchronous, so their results arrive in callbacks. The panel object is switched on while an
 * authentication runs and switched off on its success and failure paths. Changing the profile ends
 * by disconnecting and reloading the MainMenu scene.
 */
using System.Collections.Generic;
using CasinoCardGame.Data;
using CasinoCardGame.Data.Errors;
using CasinoCardGame.Data.Tables;
using CasinoCardGame.Logic;
using CasinoCardGame.Logic.GameModes;
using CasinoCardGame.Logic.Profiles;
using CasinoCardGame.Logic.Server;
using CasinoCardGame.View.Gui.Viewers;
using ValviLix.UnityDatabase;
using PlayerIOClient;
using UnityEngine;
using UnityEngine.UI;
using UnityLibrary;
using UnityLibrary.Additions;
using UnityLibrary.Services;
using UnityLibrary.Social;
using UnityLibrary.Social.Facebook;
using UnityLibrary.View;

namespace CasinoCardGame.View.Gui.Windows
{
    public sealed class MainMenuWindow : BaseViewer
    {
        [SerializeField]
        private ShopWindow shop;
        /// <summary>
        /// Facebook login button. It is shown when Facebook is not logged in and hidden by
        /// ProfileChanging.
        /// </summary>
        [SerializeField]
        private GameObject fbButton;
        [SerializeField]
        private GameObject panel;

        [SerializeField]
        private Button usersGetButton;
        [SerializeField]
        private ConnectedUsersWindow connectedUsers;

        [SerializeField]
        private LoginController loginController;

        /// <summary>
        /// Shows the points total; every points request in this class writes its result here.
        /// </summary>
        [SerializeField]
        private PointsViewer pointsViewer;

        /// <summary>
        /// Current player profile, taken from the Container in Start and replaced by
        /// ProfileChanging. Its Id identifies the player when a multiplayer mode is built.
        /// </summary>
        private IPlayerProfile profile;
        /// <summary>
        /// May be null when the scene has no TextController; Start and the language buttons then
        /// skip text filling.
        /// </summary>
        private TextController textController;

        private MultiplayerGameMode gameMode;
        private GameLobby lobby;

        private void Start()
        {
            profile = Container.Get<IPlayerProfile>();
            textController = FindObjectOfType<TextController>();
            if (textController != null)
            {
                textController.MainMenuFilling();
            }

            // The points request, the Facebook lookup and the lobby join start one after another
            // but finish independently of each other.
            Singletone<ServerPlatform>.Instance.Points(
                    points =>
                    {
                        pointsViewer.Show(new PointsViewer.PointsData(points));
                    },
                    error =>
                    {
                        Debug.LogError("Failed: " + error.Message);
                    });

            Singletone<SocialManager>.Instance.GetFacebook(fbplatform =>
            {
                if (!fbplatform.IsLoggedIn && fbButton != null)
                {
                    fbButton.SetActive(true);
                }
            });

            // The menu is shown only after the lobby join succeeds.
            Singletone<ServerPlatform>.Instance.JoinLobby(() =>
            {
                Show();
            });
        }

        private void OnApplicationQuit()
        {
            Singletone<ServerPlatform>.Instance.Disconnect();
        }

        public void OnEnglishButtonClicked()
        {
            // Switches only when the language differs, so a repeated click does not refill the
            // menu text.
            if (textController != null &&
                    textController.Language != Language.English)
            {
                textController.Language = Language.English;
                textController.MainMenuFilling();
            }
        }

        public void OnSpanishButtonClicked()
        {
            if (textController != null &&
                    textController.Language != Language.Spanish)
            {
                textController.Language = Language.Spanish;
                textController.MainMenuFilling();
            }
        }

        public void OnAddPointsClicked()
        {
            // Adds a fixed 100 points, then reads the total back from the server instead of adding
            // locally. If the increase fails, the read is skipped.
            Singletone<ServerPlatform>.Instance.IncreasePoints(100, () =>
            {
                Singletone<ServerPlatform>.Instance.Points(
                        points =>
                        {
                            pointsViewer.Show(new PointsViewer.PointsData(points));
                        },
                        error =>
                        {
                            Debug.LogError("Failed: " + error.Message);
                        });
            }, error =>
            {
                Debug.LogError("Failed: " + error.Message);
            });
        }

        public void OnPracticeButtonClicked()
        {
            // Builds a practice mode for four local profiles with ids "1" to "4" and registers it
            // in the Container. It then disconnects before loading the Game scene.
            // OnAIButtonClicked does the same with an AIGameMode.
            Container.AddOrReplace(
                    new PracticeGameMode(new List<IGamePlayerProfile>
                    {
                            new GamePlayerProfile("1", "Player 1"),
                            new GamePlayerProfile("2", "Player 2"),
                            new GamePlayerProfile("3", "Player 3"),
                            new GamePlayerProfile("4", "Player 4") }));
            Singletone<ServerPlatform>.Instance.Disconnect();
            Application.LoadLevel("Game");
        }

        public void OnAIButtonClicked()
        {
            Container.AddOrReplace(
                    new AIGameMode(new List<IGamePlayerProfile>
                    {
                            new GamePlayerProfile("1", "Player 1"),
                            new GamePlayerProfile("2", "Player 2"),
                            new GamePlayerProfile("3", "Player 3"),
                            new GamePlayerProfile("4", "Player 4") }));
            Singletone<ServerPlatform>.Instance.Disconnect();
            Application.LoadLevel("Game");
        }

        /// <summary>
        /// Drops the server connection and reloads the MainMenu scene, so the menu starts over.
        /// </summary>
        public void CloseWaitingWindow()
        {
            Singletone<ServerPlatform>.Instance.Disconnect();
            Application.LoadLevel("MainMenu");
        }

        public void OnMultiplayerButtonClicked()
        {
            Singletone<ServerPlatform>.Instance.Points(
                    points =>
                    {
                        // Multiplayer needs at least 100 points: 100 starts a join, while 99 shows
                        // the funds prompt.
                        if (points >= 100)
                        {
                            Singletone<Displayer>.Instance.Display(
                                    new MessageWindow.MessageWindowData(PhraseId.LoadingMessage, false));

                            // A null room id is passed here, whereas an accepted invite passes the
                            // invite's room.
                            Singletone<ServerPlatform>.Instance.CreateOrJoinRoom(null,
                                    connection =>
                                    {
                                        if (lobby != null)
                                        {
                                            lobby.LeaveLobby();
                                        }
                                        var names = profile.Name.Name.Split(' ');
                                        // The mode gets the profile's id and the stored Facebook
                                        // name (else nick, else "Guest"), plus the new room
                                        // connection. It is kept both in gameMode and in the
                                        // Container.
                                        gameMode = new MultiplayerGameMode(
                                                new GamePlayerProfile(profile.Id,
                                                        PlayerPrefs.GetString(ServerPlatform.FACEBOOK_NAME_KEY,
                                                                PlayerPrefs.GetString(LoginController.NICK_KEY, "Guest"))),
                                                connection);

                                        Container.AddOrReplace(gameMode);
                                        // The waiting message is built with hide set to false, so
                                        // it stays until something else closes it.
                                        Singletone<Displayer>.Instance.Display(
                                                new MessageWindow.MessageWindowData(PhraseId.WaitingMessage, false));
                                    });
                        }
                        else
                        {
                            Singletone<Displayer>.Instance.Display(
                                    new ChoiceWindow.ChoiceData(PhraseId.InsufficientfundsMessage,
                                            PhraseId.YesPleaseButton,
                                            PhraseId.NoThanksButton,
                                            () =>
                                            {
                                                // Yes opens the shop first and then closes the
                                                // prompt.
                                                OnShopButtonClicked();
                                                Singletone<Displayer>.Instance.Hide(typeof(ChoiceWindow.ChoiceData));
                                            },
                                            () => Singletone<Displayer>.Instance.Hide(typeof(ChoiceWindow.ChoiceData))));
                        }
                    }, 
                    error =>
                    {
                        // A failed points request shows a self-closing connection message and logs
                        // the error; no join starts.
                        Singletone<Displayer>.Instance.Display(
                                new MessageWindow.MessageWindowData(PhraseId.BadConnectionMessage, true));
                        Debug.LogError("Failed: " + error.Message);
                    });
        }

        public void OnShopButtonClicked()
        {
            // Once ActiveProfile is true, the shop opens straight from the ShopTable records. The
            // flag is set true after the first guest authentication below.
            if (Singletone<ServerPlatform>.Instance.ActiveProfile)
            {
                shop.Show(UDB.RuntimeInstance.GetTableDirectly<ShopTable>().Records);
            }
            else  // Enter server as a guest
            {
                // The panel stays on while the guest authentication runs, and each callback below
                // turns it off again.
                panel.SetActive(true);
                Singletone<ServerPlatform>.Instance.Authenticate(
                    profile =>
                    {
                        // The guest profile is added to the Container with Add; the profile field
                        // keeps its old value.
                        Container.Add(profile);
                        
                        Singletone<SocialManager>.Instance.GetFacebook(facebook =>
                        {
                            // If Facebook is already logged in, a second authentication is made;
                            // its failure is reported and frees the menu as the first one's does.
                            if (facebook.IsLoggedIn)
                            {
                                Singletone<ServerPlatform>.Instance.Authenticate(
                                    fbProfile =>
                                    {
                                        Container.AddOrReplace(fbProfile);
                                        Singletone<ServerPlatform>.Instance.Points(
                                                points =>
                                                {
                                                    pointsViewer.Show(new PointsViewer.PointsData(points));
                                                    
                                                }, error =>
                                                {
                                                    Debug.LogError("MainMenuWindow: failed load points due to " + error.Message);
                                                });
                                        panel.SetActive(false);

                                    },
                                    error =>
                                    {
                                        Singletone<Displayer>.Instance.Display(
                                                new MessageWindow.MessageWindowData(PhraseId.BadConnectionMessage, true));
                                        panel.SetActive(false);
                                    });
                            }
                            else
                            {
                                // Without a Facebook login, only the points are refreshed and the
                                // Facebook button is offered.
                                Singletone<ServerPlatform>.Instance.Points(
                                        points =>
                                        {
                                            pointsViewer.Show(new PointsViewer.PointsData(points));
                                        },
                                        error =>
                                        {
                                            Debug.LogError("MainMenuWindow: failed load points due to " + error.Message);
                                        });
                                fbButton.SetActive(true);
                                panel.SetActive(false);
                            }
                            // These two lines run as soon as the Facebook branch has started. With
                            // a Facebook login, the shop therefore opens before the second
                            // authentication answers.
                            Singletone<ServerPlatform>.Instance.ActiveProfile = true;
                            shop.Show(UDB.RuntimeInstance.GetTableDirectly<ShopTable>().Records);
                        });
                    },
                    error =>
                    {
                        Singletone<Displayer>.Instance.Display(
                                new MessageWindow.MessageWindowData(PhraseId.BadConnectionMessage, true));
                        panel.SetActive(false);
                    });
            }
        }

        public void OnFacebookButtonClicked()
        {
            // The panel stays on while the Facebook authentication and the account checks run.
            panel.SetActive(true);
            
            // FacebookAvailable is set true before the authentication starts and is not reset if
            // it fails.
            Singletone<ServerPlatform>.Instance.FacebookAvailable = true;
            Singletone<ServerPlatform>.Instance.Authenticate(
                fbProfile =>
                {
                    // GuestActivity reports whether the guest account is active, and there are
                    // three outcomes. An active guest with Facebook activity asks which account to
                    // keep. An active guest without Facebook activity is merged. An inactive guest
                    // has its points cleared and the Facebook profile is taken.
                    Singletone<ServerPlatform>.Instance.GuestActivity(isActive =>
                    {
                        if (isActive)
                        {
                            if (Singletone<ServerPlatform>.Instance.FacebookActivity)
                            {
                                // The Facebook choice clears the guest points without merging. The
                                // Guest choice merges first and clears the guest points only after
                                // the merge succeeds. The panel stays on while the prompt waits.
                                Singletone<Displayer>.Instance.Display(
                                        new ChoiceWindow.ChoiceData(PhraseId.AccountMergingMessage,
                                                PhraseId.FacebookButton,
                                                PhraseId.GuestButton,
                                                () =>
                                                {
                                                    Singletone<ServerPlatform>.Instance.ClearGuestPoints();
                                                    ProfileChanging(fbProfile);
                                                },
                                                () =>
                                                {
                                                    Singletone<ServerPlatform>.Instance.MergeAccounts(() =>
                                                        {
                                                            Singletone<ServerPlatform>.Instance.ClearGuestPoints();
                                                            ProfileChanging(fbProfile);
                                                        },
                                                        error =>
                                                        {
                                                            Debug.LogError("Failed: " + error.Message);
                                                            panel.SetActive(false);
                                                        });
                                                }));
                            }
                            else
                            {
                                panel.SetActive(false);
                                // If the current Container profile already has the Facebook
                                // profile's id, nothing is merged; the error is logged and the
                                // method stops.
                                if (Container.Get<IPlayerProfile>().Id.Equals(fbProfile.Id))
                                {
                                    Debug.LogError("FB fail");
                                    return;
                                }
                                Singletone<ServerPlatform>.Instance.MergeAccounts(() =>
                                    {
                                        Singletone<ServerPlatform>.Instance.ClearGuestPoints();
                                        ProfileChanging(fbProfile);
                                    },
                                    error =>
                                    {
                                        Debug.LogError("Failed: " + error.Message);
                                        panel.SetActive(false);
                                    });
                            }
                        }
                        else
                        {
                            // An inactive guest needs no merge: the guest points are cleared and
                            // the Facebook profile is taken directly.
                            Singletone<ServerPlatform>.Instance.ClearGuestPoints();
                            ProfileChanging(fbProfile);
                        }
                    },
                    error =>
                    {
                        // A failed activity check only logs the error and frees the menu; the
                        // authenticated Facebook profile is not applied.
                        Debug.LogError("MainMenuWindow: guest activity failed due to " + error.Message);
                        panel.SetActive(false);
                    });
                },
                error =>
                {
                    Singletone<Displayer>.Instance.Display(
                            new MessageWindow.MessageWindowData(PhraseId.BadConnectionMessage, true));
                    Debug.LogError("MainMenuWindow: Facebook login failed due to " + error.Message);
                    panel.SetActive(false);
                });
        }

        public void OnConnectedUsers()
        {
            // Reads the lobby from the Container on each call. The window opens before the user
            // data is requested, and nothing happens if either the lobby or the window is missing.
            var lobby = Container.Get<GameLobby>();
            if (lobby != null && connectedUsers != null)
            {
                connectedUsers.Show();
                lobby.GetUsersData();
            }
        }

        /// <summary>
        /// Switches to a new profile by updating the field and the Container, hiding the panel and
        /// the Facebook button, and requesting points. Once the Facebook platform is returned, it
        /// disconnects and reloads the MainMenu scene.
        /// </summary>
        private void ProfileChanging(IPlayerProfile fbProfile)
        {
            profile = fbProfile;
            Container.AddOrReplace(profile);
            panel.SetActive(false);
            fbButton.SetActive(false);

            Singletone<ServerPlatform>.Instance.Points(
                    points =>
                    {
                        pointsViewer.Show(new PointsViewer.PointsData(points));
                    },
                    error =>
                    {
                        Debug.LogError("Failed: " + error.Message);
                    });

            Singletone<SocialManager>.Instance.GetFacebook(fbplatform =>
            {
                // The Facebook button is shown again when no Facebook login exists, just before
                // the scene reload.
                if (!fbplatform.IsLoggedIn && fbButton != null)
                {
                    fbButton.SetActive(true);
                }
                Singletone<ServerPlatform>.Instance.Disconnect();
                Application.LoadLevel("MainMenu");
            });
        }
    }
}
