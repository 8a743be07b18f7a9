/*
 * Lists users who can be invited to a game, in two tabs: lobby users and Facebook friends. Show
 * subscribes to the lobby's initial-list, connect and disconnect events and to the friends
 * manager's all-loaded event. Hide removes those subscriptions and destroys the lobby entries.
 * Each user becomes a clone of a profile template with an icon, a name and InvitationData, stored
 * by user id. The invite buttons collect the checked entries and either raise
 * InvitationButtonClicked with the bot count or send a Facebook invite.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using CasinoCardGameServer.Serialization;
using UnityEngine.UI;
using CasinoCardGame.Logic.Profiles;
using CasinoCardGame.Logic;
using CasinoCardGame.View.Gui.Viewers;
using UnityLibrary.Services;
using System;
using UnityLibrary.Additions;
using CasinoCardGame.Data;
using UnityLibrary.Social.Facebook;
using UnityLibrary.View;
using UnityLibrary.Social;

namespace CasinoCardGame.View.Gui.Windows
{
    public sealed class ConnectedUsersWindow : BaseViewer
    {
        private const string SIMPLE_USER_IDENTIFIER = "simpleguest";

        [SerializeField] GameObject simpleUserProfile;
        [SerializeField] GameObject facebookUserProfile;
        [SerializeField] GameObject contentSimpleUsers;
        [SerializeField] GameObject contentFacebookUsers;
        [SerializeField] GameObject loadMoreButton;

        [SerializeField] Transform facebookUsers;
        [SerializeField] Transform guestsUsers;

        [SerializeField] LoadingWindow loadingWindow;

        /// <summary>
        /// This holds lobby user entries by user id. The id key stops duplicate entries.
        /// </summary>
        private Dictionary<string, GameObject> users = new Dictionary<string, GameObject>();
        /// <summary>
        /// This holds friend entries by user id. Hide does not clear it.
        /// </summary>
        private Dictionary<string, GameObject> fbUsers = new Dictionary<string, GameObject>();

        private string ownId = string.Empty;

        private GameLobby lobby;

        private IPlayerProfile profile;

        /// <summary>
        /// BotsActivity toggles this between 0 and 2, and it is passed along with lobby
        /// invitations.
        /// </summary>
        private int botsCount = 0;

        /// <summary>
        /// This is set after the first friend-load request, so later tab clicks only refresh the
        /// load-more button.
        /// </summary>
        bool facebooFriendsGot = false;
        bool isFb = false;

        public event Action<IEnumerable<string>, int> InvitationButtonClicked = delegate { };

        /// <summary>
        /// A shared FacebookFriendsManager is registered only when the container has none, so later
        /// instances reuse it.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            if (!Container.Contains<FacebookFriendsManager>())
                Container.Add<FacebookFriendsManager>(new FacebookFriendsManager());
        }

        public override void Show()
        {
            base.Show();

            if (Container.Contains<FacebookFriendsManager>())
                Container.Get<FacebookFriendsManager>().AllFriendsLoaded += OnAllFriendsLoaded;

            profile = Container.Get<IPlayerProfile>();
            // IPlayerProfile must be registered before Show. SetContent uses its id to skip the
            // local player.
            ownId = profile.Id;

            lobby = Container.Get<GameLobby>();
            if (lobby != null)
            {
                lobby.UsersDataGot += SetContent;
                lobby.UserConnected += AddUser;
                lobby.UserDisconnected += RemoveUser;
            }
        }

        public void OnFacebookButtonClicked()
        {
            // The load-more button shows only while the manager reports friends still left to
            // load.
            loadMoreButton.SetActive(!Container.Get<FacebookFriendsManager>().LoadedAllFriends);

            if (facebooFriendsGot)
                return;

            loadingWindow.Show();
            Container.Get<FacebookFriendsManager>().LoadFriends(this, OnFacebookFriendsLoaded);
                
            facebooFriendsGot = true;          
        }

        private void OnFacebookFriendsLoaded()
        {
            // LastLoaded holds the most recent batch. Friends already listed are skipped by
            // FacebookUser.
            List<PlayerData> friends = Container.Get<FacebookFriendsManager>().LastLoaded;
            for (int i = 0; i < friends.Count; i++)
            {
                PlayerData friend = friends[i];
                FacebookUser(friend.PlayerName, friend.PlayerId, friend.PlayerIcon);
            }
            loadingWindow.Hide();

            loadMoreButton.SetActive(!Container.Get<FacebookFriendsManager>().LoadedAllFriends);
        }

        private void OnAllFriendsLoaded()
        {
            loadMoreButton.SetActive(false);
        }

        public void LoadMore()
        {
            loadingWindow.Show();
            Container.Get<FacebookFriendsManager>().LoadMoreFriends(this, OnFacebookFriendsLoaded);
        }

        public override void Hide()
        {
            if (Container.Contains<FacebookFriendsManager>())
                Container.Get<FacebookFriendsManager>().AllFriendsLoaded -= OnAllFriendsLoaded;

            if (lobby != null)
            {
                lobby.UsersDataGot -= SetContent;
                lobby.UserConnected -= AddUser;
                lobby.UserDisconnected -= RemoveUser;
            }
            // Only lobby entries are destroyed. Friend entries stay, and since facebooFriendsGot
            // stays true, reopening the tab does not reload them.
            if (users.Any())
            {
                foreach (var user in users)
                {
                    if (user.Value != null)
                        Destroy(user.Value);
                }
                users.Clear();
            }

            base.Hide();
        }

        private void AddUser(string name, string userId, byte[] iconBytes)
        {
            SimpleUser(name, userId, iconBytes);
        }

        private void FacebookUser(string name, string userId, byte[] iconBytes)
        {
            if (fbUsers.ContainsKey(userId))
                return;

            GameObject userProfile = Instantiate(facebookUserProfile);
            if (userProfile == null)
                return;

            userProfile.SetActive(true);

            if (iconBytes != null && iconBytes.Any())
            {
                // The 512x512 size is only initial, because LoadImage resizes the texture to the
                // decoded image.
                Texture2D icon = new Texture2D(512, 512, TextureFormat.RGB24, false);
                icon.LoadImage(iconBytes);

                // The Vector3.one pivot converts to the Vector2 (1,1), the rect's top-right
                // corner.
                Sprite sprite = Sprite.Create(icon, new Rect(0f, 0f, icon.width, icon.height), Vector3.one);
                if (sprite != null)
                    userProfile.GetComponentInChildren<Image>().sprite = sprite;
            }

            userProfile.GetComponentInChildren<Text>().text = name;

            InvitationData invitation = userProfile.GetComponentInChildren<InvitationData>();

            if (invitation != null)
                invitation.SetInvitaionData(userId);

            userProfile.transform.SetParent(contentFacebookUsers.transform);
            // After reparenting, the template's scale is copied so the entry matches the
            // template's size.
            userProfile.transform.localScale = facebookUserProfile.transform.localScale;

            fbUsers.Add(userId, userProfile);
        }

        private void SimpleUser(string name, string userId, byte[] iconBytes)
        {
            if (users.ContainsKey(userId))
                return;

            GameObject userProfile = Instantiate(simpleUserProfile);
            if (userProfile == null)
                return;

            userProfile.SetActive(true);

            if (iconBytes != null && iconBytes.Any())
            {
                Texture2D icon = new Texture2D(512, 512, TextureFormat.RGB24, false);
                icon.LoadImage(iconBytes);

                Sprite sprite = Sprite.Create(icon, new Rect(0f, 0f, icon.width, icon.height), Vector3.one);
                if (sprite != null)
                    userProfile.GetComponentInChildren<Image>().sprite = sprite;
            }

            userProfile.GetComponentInChildren<Text>().text = name;

            InvitationData invitation = userProfile.GetComponentInChildren<InvitationData>();

            if (invitation != null)
                invitation.SetInvitaionData(userId);

            userProfile.transform.SetParent(contentSimpleUsers.transform);
            userProfile.transform.localScale = simpleUserProfile.transform.localScale;

            users.Add(userId, userProfile);
        }

        private void RemoveUser(string userId)
        {
            // A disconnect for an unknown id does nothing.
            if (users.ContainsKey(userId) && users[userId] != null)
            {
                Destroy(users[userId]);
                users.Remove(userId);
            }
        }

        public void SetContent(IEnumerable<PlayerData> players)
        {
            // The handler unsubscribes itself, so only the first user list is applied. Later
            // arrivals come through UserConnected.
            if (lobby != null)
                lobby.UsersDataGot -= SetContent;

            if (players.Any())
            {
                foreach(var player in players)
                {
                    // The local player is left out of the invite list.
                    if (player.PlayerId == profile.Id) continue;
                    AddUser(player.PlayerNickname, player.PlayerId, player.PlayerIcon);
                }
            }
        }

        public void OnInvitationToGameButtonClicked()
        {
            // This acts only while the Facebook tab is selected through SwitchUsers.
            if (isFb)
            {
                List<string> checkList = new List<string>();

                foreach (var user in fbUsers)
                {
                    InvitationData invitationData = user.Value.GetComponentInChildren<InvitationData>();
                    if (invitationData != null && invitationData.Invited)
                    {
                        checkList.Add(invitationData.UserId);
                    }
                }

                IFacebookPlatform facebook = new FacebookPlatform();
                for (int i = 0; i < checkList.Count; i++)
                {
                    string k = checkList[i];
                    // Each invited id is marked in PlayerPrefs under the key "<id>_invited".
                    PlayerPrefs.SetString(k + "_invited", "yes");
                }

                if (checkList.Any())
                {
                    facebook.SendInvite(new FacebookInvitationData("Join the game", checkList.ToArray(), null, null, null, "data", "Invite to game"), (IEnumerable<double> res) =>
                    {
                        Debug.LogError("success");
                    }, null);
                }

                // Invited friends are removed from the list right after the invite is requested.
                for (int i = 0; i < checkList.Count; i++)
                {
                    GameObject user = fbUsers[checkList[i]];
                    Destroy(user);
                    fbUsers.Remove(checkList[i]);
                }
            }
        }

        public void OnInvitationButtonClicked()
        {
            List<string> checkList = new List<string>();

            foreach (var user in users)
            {
                InvitationData invitationData = user.Value.GetComponentInChildren<InvitationData>();
                if (invitationData != null && invitationData.Invited)
                {
                    checkList.Add(invitationData.UserId);
                }
            }
            if (checkList.Any())
            {
                // The loading message is shown before subscribers receive the invited ids and bot
                // count.
                Singletone<Displayer>.Instance.Display(new MessageWindow.MessageWindowData(PhraseId.LoadingMessage, false));
                InvitationButtonClicked(checkList, botsCount);
            }
        }

        public void BotsActivity()
        {
            if (botsCount == 0)
                botsCount = 2;
            else
                botsCount = 0;
        }

        public void SwitchUsers(bool facebook)
        {
            isFb = facebook;
            if (facebook)
            {
                // Tabs are hidden by scaling them to zero, so both stay active in the scene.
                guestsUsers.localScale = Vector3.zero;
                facebookUsers.localScale = Vector3.one;
            }
            else
            {
                guestsUsers.localScale = Vector3.one;
                facebookUsers.localScale = Vector3.zero;
            }
        }
    }
}
