/*
 * Kongregate access behind callbacks: login and token state, the player's and other profiles,
 * friend lists, and buying, listing and using items. Error callbacks take a KongregateErrorResult
 * and are always optional. GetItems returns a string-to-string dictionary with no error path, and
 * UseItem takes no callback.
 */
using System.Collections.Generic;
using System;


namespace UnityLibrary.Social.Kongregate
{
    public interface IKongregatePlatform
    {
		string AccessToken { get; }

		void Login(Action onComplete, Action<KongregateErrorResult> onError = null);
        bool IsLoggedIn { get; }

        void GetPlayerProfile(Action<IKongregateProfile> onSuccess, Action<KongregateErrorResult> onError = null);
        void GetProfile(string userId, Action<IKongregateProfile> onSuccess, Action<KongregateErrorResult> onError = null);

		void GetFriends(string userId, Action<IEnumerable<IKongregateProfile>> onSuccess, Action<KongregateErrorResult> onError = null);
		
		void BuyItem(string itemId, Action onSuccess, Action<KongregateErrorResult> onError = null);

	    void GetItems(Action<Dictionary<string, string>> onGetItems);

		void UseItem(string itemId);
    }
}
