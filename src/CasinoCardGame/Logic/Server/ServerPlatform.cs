using System;
using System.Collections.Generic;
using System.Linq;
using CasinoCardGame.Data.Errors;
using CasinoCardGame.Logic.Profiles;
using PlayerIOClient;
using UnityEngine;
using UnityLibrary.Additions;
using UnityLibrary.Metagame.Pouch;
using UnityLibrary.Services;
using UnityLibrary.Social;

namespace CasinoCardGame.Logic.Server
{
    /// <summary>
    /// The game's client of its Player.IO server: sign-in, the signed-in account's points, the lobby and
    /// the game rooms. Every answer comes through callbacks; errors go through ServerUtils.SendError.
    /// </summary>
    public sealed class ServerPlatform
    {
        /// <summary>
        /// PlayerPrefs key of the Facebook user's name, saved at Facebook sign-in and read before the
        /// nickname as the display name.
        /// </summary>
        public static readonly string FACEBOOK_NAME_KEY = "facebookNameKey";

        private const string DEBUG_PREFIX = "ServerPlatform";
        private const string GAME_ID = "casino-card-game";
        private const string CONNECTION_ID = "public";

        /// <summary>
        /// The guest name Initializer keeps; the guest account is "simple" plus that name.
        /// </summary>
        private const string GUEST_USERNAME_KEY = "GuestUsername";
        private const string GUEST_ACCOUNT_PREFIX = "simple";

        private const string ACCOUNTS_TABLE = "PlayerObjects";
        private const string POINTS_FIELD = "Points";

        private const string LOBBY_ROOM_ID = "Lobby";
        private const string LOBBY_ROOM_TYPE = "Lobby";
        private const string GAME_ROOM_TYPE = "Game";
        private const int GAME_SEATS = 4;

        private Client client;
        private Connection lobbyConnection;
        private Connection roomConnection;

        /// <summary>
        /// Raised once the lobby is joined and its GameLobby registered.
        /// </summary>
        public event Action OnLobbyEnter = () => { };

        /// <summary>
        /// Set by the main menu once its shop sign-in is done.
        /// </summary>
        public bool ActiveProfile { get; set; }

        /// <summary>
        /// When set, Authenticate signs in through Facebook instead of as the device's guest.
        /// </summary>
        public bool FacebookAvailable { get; set; }

        /// <summary>
        /// Whether the Facebook account already held points at its last sign-in.
        /// </summary>
        public bool FacebookActivity { get; private set; }

        public void Authenticate(Action<IPlayerProfile> onSuccess, Action<ServerError> onError)
        {
            if (!FacebookAvailable)
            {
                var guestAccount = GuestAccount();
                SignIn(guestAccount,
                    () => EventSender.SendEvent<IPlayerProfile>(onSuccess, new GuestPlayerProfile(guestAccount, new IntPouch())),
                    onError);
                return;
            }

            // A refused Facebook sign-in clears FacebookAvailable: the next Authenticate is the guest's again.
            var onRefused = onError;
            onError = error =>
                {
                    FacebookAvailable = false;
                    EventSender.SendEvent(onRefused, error);
                };
            Singletone<SocialManager>.Instance.GetFacebook(facebook =>
                facebook.Login(
                    () => facebook.UserProfile(
                        facebookProfile => SignIn(FacebookPlayerProfile.GenerateFacebookIdentityKey(facebookProfile.id),
                            () =>
                                {
                                    PlayerPrefs.SetString(FACEBOOK_NAME_KEY, facebookProfile.userName);
                                    Points(points =>
                                        {
                                            FacebookActivity = points > 0;
                                            EventSender.SendEvent<IPlayerProfile>(onSuccess, new FacebookPlayerProfile(facebookProfile, new IntPouch()));
                                        },
                                        onError);
                                },
                            onError),
                        error => ServerUtils.SendError(DEBUG_PREFIX, "Facebook profile failed: " + error.Message, onError)),
                    error => ServerUtils.SendError(DEBUG_PREFIX, "Facebook login failed: " + error.Message, onError)));
        }

        /// <summary>
        /// The signed-in account's points (0 for a new account).
        /// </summary>
        public void Points(Action<int> onSuccess, Action<ServerError> onError)
        {
            LoadAccount(SignedInAccount(onError), account => EventSender.SendEvent(onSuccess, account.GetInt(POINTS_FIELD, 0)), onError);
        }

        public void IncreasePoints(int count, Action onSuccess, Action<ServerError> onError)
        {
            ChangePoints(SignedInAccount(onError), count, onSuccess, onError);
        }

        public void DecreasePoints(int count, Action onSuccess, Action<ServerError> onError)
        {
            ChangePoints(SignedInAccount(onError), -count, onSuccess, onError);
        }

        /// <summary>
        /// Joins the lobby room, registers a GameLobby over its connection (closing an older lobby
        /// connection), raises OnLobbyEnter, then calls onJoined.
        /// </summary>
        public void JoinLobby(Action onJoined)
        {
            if (SignedInAccount(null) == null)
            {
                return;
            }
            client.Multiplayer.CreateJoinRoom(LOBBY_ROOM_ID, LOBBY_ROOM_TYPE, true, null, null,
                connection =>
                    {
                        if (lobbyConnection != null)
                        {
                            lobbyConnection.Disconnect();
                        }
                        lobbyConnection = connection;
                        Container.AddOrReplace(new GameLobby(connection));
                        OnLobbyEnter();
                        EventSender.SendEvent(onJoined);
                    },
                error => ServerUtils.SendError(DEBUG_PREFIX, error.Message, null));
        }

        /// <summary>
        /// Creates the game room with that id and joins it.
        /// </summary>
        public void CreateRoom(string roomId, Action<Connection> onCreated, Action<ServerError> onError)
        {
            if (SignedInAccount(onError) != null)
            {
                JoinGameRoom(roomId, onCreated, onError);
            }
        }

        /// <summary>
        /// Joins that game room, or, when roomId is null, any game room with a free seat (a new one
        /// when there is none).
        /// </summary>
        public void CreateOrJoinRoom(string roomId, Action<Connection> onJoined)
        {
            if (SignedInAccount(null) == null)
            {
                return;
            }
            if (roomId != null)
            {
                JoinGameRoom(roomId, onJoined, null);
                return;
            }
            client.Multiplayer.ListRooms(GAME_ROOM_TYPE, null, 0, 0,
                rooms =>
                    {
                        var room = rooms.FirstOrDefault(r => r.OnlineUsers < GAME_SEATS);
                        JoinGameRoom(room != null ? room.Id : Guid.NewGuid().ToString(), onJoined, null);
                    },
                error => ServerUtils.SendError(DEBUG_PREFIX, error.Message, null));
        }

        /// <summary>
        /// Closes the lobby and room connections opened here; the sign-in stays.
        /// </summary>
        public void Disconnect()
        {
            if (lobbyConnection != null)
            {
                lobbyConnection.Disconnect();
                lobbyConnection = null;
            }
            if (roomConnection != null)
            {
                roomConnection.Disconnect();
                roomConnection = null;
            }
        }

        /// <summary>
        /// Whether the device's guest account holds points.
        /// </summary>
        public void GuestActivity(Action<bool> onResult, Action<ServerError> onError)
        {
            LoadAccount(SignedInAccount(onError) == null ? null : GuestAccount(),
                account => EventSender.SendEvent(onResult, account.GetInt(POINTS_FIELD, 0) > 0), onError);
        }

        /// <summary>
        /// Adds the guest account's points to the signed-in account.
        /// </summary>
        public void MergeAccounts(Action onSuccess, Action<ServerError> onError)
        {
            LoadAccount(SignedInAccount(onError) == null ? null : GuestAccount(),
                guest => ChangePoints(client.ConnectUserId, guest.GetInt(POINTS_FIELD, 0), onSuccess, onError), onError);
        }

        /// <summary>
        /// Sets the guest account's points to 0.
        /// </summary>
        public void ClearGuestPoints()
        {
            LoadAccount(SignedInAccount(null) == null ? null : GuestAccount(),
                guest => guest.Set(POINTS_FIELD, 0).Save(null, error => ServerUtils.SendError(DEBUG_PREFIX, error.Message, null)), null);
        }

        private void SignIn(string account, Action onSignedIn, Action<ServerError> onError)
        {
            PlayerIO.Authenticate(GAME_ID, CONNECTION_ID, new Dictionary<string, string> { { "userId", account } }, null,
                signedIn =>
                    {
                        client = signedIn;
                        onSignedIn();
                    },
                error => ServerUtils.SendError(DEBUG_PREFIX, error.Message, onError));
        }

        /// <summary>
        /// The signed-in account, or null after reporting that nobody is signed in.
        /// </summary>
        private string SignedInAccount(Action<ServerError> onError)
        {
            if (client == null)
            {
                ServerUtils.SendError(DEBUG_PREFIX, "Not signed in", onError);
                return null;
            }
            return client.ConnectUserId;
        }

        /// <summary>
        /// "simple" plus the guest name kept in PlayerPrefs, made as Initializer makes it when absent.
        /// </summary>
        private static string GuestAccount()
        {
            var guestUserName = PlayerPrefs.GetString(GUEST_USERNAME_KEY, string.Empty);
            if (string.IsNullOrEmpty(guestUserName))
            {
                guestUserName = "guest" + Guid.NewGuid();
                PlayerPrefs.SetString(GUEST_USERNAME_KEY, guestUserName);
            }
            return GUEST_ACCOUNT_PREFIX + guestUserName;
        }

        /// <summary>
        /// Loads an account object; does nothing for a null account (already reported).
        /// </summary>
        private void LoadAccount(string account, Action<DatabaseObject> onLoaded, Action<ServerError> onError)
        {
            if (account != null)
            {
                client.BigDB.LoadOrCreate(ACCOUNTS_TABLE, account, loaded => onLoaded(loaded),
                    error => ServerUtils.SendError(DEBUG_PREFIX, error.Message, onError));
            }
        }

        private void ChangePoints(string account, int change, Action onSuccess, Action<ServerError> onError)
        {
            LoadAccount(account,
                loaded => loaded.Set(POINTS_FIELD, loaded.GetInt(POINTS_FIELD, 0) + change).Save(
                    () => EventSender.SendEvent(onSuccess),
                    error => ServerUtils.SendError(DEBUG_PREFIX, error.Message, onError)),
                onError);
        }

        private void JoinGameRoom(string roomId, Action<Connection> onJoined, Action<ServerError> onError)
        {
            client.Multiplayer.CreateJoinRoom(roomId, GAME_ROOM_TYPE, true, null, null,
                connection =>
                    {
                        roomConnection = connection;
                        EventSender.SendEvent(onJoined, connection);
                    },
                error => ServerUtils.SendError(DEBUG_PREFIX, error.Message, onError));
        }
    }
}
