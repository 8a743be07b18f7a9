/*
 * Loads invitable Facebook friends in batches of at most fifty, downloading each friend's picture
 * in a coroutine on the caller's MonoBehaviour and storing it as PNG bytes in PlayerData.
 * LoadFriends reuses the cached friends if there are any and otherwise starts a batch;
 * LoadMoreFriends starts the next batch. When the pending JSON list is empty,
 * ReceiveInviteFriends.Receive is called and the batch starts from its callback. The request and
 * receive counters are shared by all batches, and onComplete runs when they match.
 */
namespace CasinoCardGame.Logic
{
    using CasinoCardGameServer.Serialization;
    using System.Collections.Generic;
    using System.Linq;
    using System;
    using UnityLibrary.Services;

    using UnityEngine;

public sealed class FacebookFriendsManager : IService
    {
        Type IService.ServiceType
        {
            get
            {
                return typeof(FacebookFriendsManager);
            }
        }

        /// <summary>
        /// Raised when a batch drains the pending JSON list.
        /// </summary>
        public Action AllFriendsLoaded = () => { };

        private List<PlayerData> invitableFriends = new List<PlayerData>();

        public List<PlayerData> LastLoaded { get; private set; }

        public List<SimpleJSON.JSONNode> InvitableFriendsJSON { get; set; }

        public bool LoadedAllFriends { get; private set; }

        private Action onComplete;

        private int requestedCount;

        private int receivedCount;

        private const int MAX_TO_LOAD = 50;

        private MonoBehaviour monoBehaviour;

        public FacebookFriendsManager()
        {
            InvitableFriendsJSON = new List<SimpleJSON.JSONNode>();
        }

        public void LoadMoreFriends(MonoBehaviour monoBehaviour, Action onComplete)
        {
            // While a batch's photos are still downloading, that batch completes first; stopping
            // it would lose its friends and its onComplete.
            if (receivedCount != requestedCount)
            {
                return;
            }

            this.monoBehaviour = monoBehaviour;
            this.onComplete = onComplete;

            // LastLoaded is replaced, so it holds only this batch, while invitableFriends keeps
            // every friend loaded so far.
            LastLoaded = new List<PlayerData>();

            ReceiveFriends();
        }

        public void LoadFriends(MonoBehaviour monoBehaviour, Action onComplete)
        {
            this.monoBehaviour = monoBehaviour;
            this.onComplete = onComplete;
            if (invitableFriends.Any())
            {
                // LastLoaded then refers to the cache list itself, and onComplete runs at once
                // with no download.
                LastLoaded = invitableFriends;
                this.onComplete();
            }
            else
            {
                LastLoaded = new List<PlayerData>();

                ReceiveFriends();
            }
        }

        private void ReceiveFriends()
        {
            // This stops every coroutine on the caller's behaviour, including any picture
            // downloads still running there.
            monoBehaviour.StopAllCoroutines();

            if (!InvitableFriendsJSON.Any())
            {
                ReceiveInviteFriends.Receive(() =>
                {
                    monoBehaviour.StartCoroutine(StartAddUsers());
                });
            }
            else
            {
                monoBehaviour.StartCoroutine(StartAddUsers());
            }
        }

        private System.Collections.IEnumerator AddUser(SimpleJSON.JSONNode user)
        {
            string id = user["id"].Value;
            string picture = user["picture"]["data"]["url"].Value;
            string name = user["name"].Value;

            WWW request = new WWW(picture);
            yield return request;

            // The downloaded picture is re-encoded as PNG bytes for PlayerData.
            byte[] iconBytes = request.texture.EncodeToPNG();

            var data = new PlayerData(id, name, name, "1", iconBytes);
            LastLoaded.Add(data);
            invitableFriends.Add(data);

            // The counters are never reset, so they grow across batches: a first batch of 50
            // completes at 50 received, and a second batch of 20 raises the request count to 70
            // and completes when 70 have arrived.
            receivedCount++;
            if (receivedCount == requestedCount)
            {
                onComplete();
            }
        }

        private System.Collections.IEnumerator StartAddUsers()
        {
            // The batch size is the smaller of the pending count and fifty: with 120 pending, 50
            // load and 70 remain after the removal below.
            var usersToLoadCount = InvitableFriendsJSON.Count < MAX_TO_LOAD ? InvitableFriendsJSON.Count : MAX_TO_LOAD;
            var usersToLoad = InvitableFriendsJSON.Take(usersToLoadCount);
            foreach (var user in usersToLoad)
            {
                requestedCount++;
                monoBehaviour.StartCoroutine(AddUser(user));
            }

            // With no friend to load no download runs, so the batch is complete at once.
            if (usersToLoadCount == 0)
            {
                onComplete();
            }

            // The started coroutines already hold their nodes, so the batch can leave the front of
            // the pending list now.
            InvitableFriendsJSON.RemoveRange(0, usersToLoadCount);
            if (!InvitableFriendsJSON.Any())
            {
                LoadedAllFriends = true;
                AllFriendsLoaded();
                yield break;
            }
            else
            {
                LoadedAllFriends = false;
            }
            yield return null;
        }
    }
}
