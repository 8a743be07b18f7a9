/*
 * Wraps Facebook access behind callbacks. Every error callback receives a SocialErrorResult and
 * may be omitted. Login state is exposed through IsLoggedIn and AccessToken, and LoggedIn pushes
 * it as a bool. Profile queries return IFacebookProfile values, icons load per Facebook id as
 * Texture2D, and dialogs cover share, invite and payment.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


namespace UnityLibrary.Social.Facebook
{
    public interface IFacebookPlatform
    {
        event Action<bool> LoggedIn;

        bool IsLoggedIn { get; }

        string AccessToken { get; }

        void Login(Action onComplete = null, Action<SocialErrorResult> onError = null);
        void Logout();

        void PostMyScore(int score, Action onComplete = null, Action<SocialErrorResult> onError = null);

        /// <summary>
        /// Unlike Login, PostMyScore and the dialogs, this method and the three list queries below
        /// require onComplete; only onError may be left null.
        /// </summary>
        void UserProfile(Action<IFacebookProfile> onComplete, Action<SocialErrorResult> onError = null);
        void AppFriends(Action<IEnumerable<IFacebookProfile>> onComplete, Action<SocialErrorResult> onError = null);
        void AppUsers(Action<IEnumerable<IFacebookProfile>> onComplete, Action<SocialErrorResult> onError = null);
        void Leaderboard(Action<IEnumerable<IFacebookProfile>> onComplete, Action<SocialErrorResult> onError = null);

        // Image load
        void GetUserIcon(string facebookId, Action<Texture2D> onComplete, Action<SocialErrorResult> onError = null);

        // Dialog
        void Share(FacebookShareData data, Action<FacebookRequestData> onComplete = null, Action<SocialErrorResult> onError = null);
        void SendInvite(FacebookInvitationData data, Action<IEnumerable<double>> onComplete = null, Action<SocialErrorResult> onError = null);
        void Pay(FacebookPaymentData data, Action onComplete = null, Action<SocialErrorResult> onError = null);
    }
}
