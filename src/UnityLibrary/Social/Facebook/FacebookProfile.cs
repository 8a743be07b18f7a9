/*
 * Holds one Graph user's fixed fields and loads the picture on request through the platform it
 * came from. LoadIcon asks GetUserIcon, keeps the texture, raises IconChanged and then passes the
 * texture to onComplete. Friend status and online state are both derived from isUser, the flag set
 * when the id matched the logged-in user's.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityLibrary.Additions;

namespace UnityLibrary.Social.Facebook
{
    /// <summary>
    /// A Facebook user as FacebookPlatform reads it from the Graph; the icon loads on request.
    /// </summary>
    public sealed class FacebookProfile : IFacebookProfile
    {
        private readonly IFacebookPlatform platform;

        private readonly string facebookId;

        private readonly string name;

        private readonly int score;

        /// <summary>
        /// True for the logged-in user's own profile; isFriend and state are both derived from it.
        /// </summary>
        private readonly bool isUser;

        /// <summary>
        /// The only field that changes; it is set by LoadIcon's success callback.
        /// </summary>
        private Texture2D icon;

        public FacebookProfile(IFacebookPlatform platform, string facebookId, string name, int score, bool isUser)
        {
            this.platform = platform;
            this.facebookId = facebookId;
            this.name = name;
            this.score = score;
            this.isUser = isUser;
        }

        public event Action<Texture2D> IconChanged = t => { };

        public string userName
        {
            get { return name; }
        }

        public string id
        {
            get { return facebookId; }
        }

        /// <summary>
        /// Every profile but the user's own comes from the user's friends.
        /// </summary>
        public bool isFriend
        {
            get { return !isUser; }
        }

        public UserState state
        {
            // Only the user's own profile reads as Online; every other profile reads as Offline,
            // since no presence is fetched.
            get { return isUser ? UserState.Online : UserState.Offline; }
        }

        /// <summary>
        /// Null until LoadIcon has got it.
        /// </summary>
        public Texture2D image
        {
            get { return icon; }
        }

        public int Score
        {
            get { return score; }
        }

        public bool IsUser
        {
            get { return isUser; }
        }

        public void LoadIcon(Action<Texture2D> onComplete = null, Action<SocialErrorResult> onError = null)
        {
            // On failure onError gets the platform's error and icon keeps its earlier value. Each
            // call fetches again even when an icon is already loaded.
            platform.GetUserIcon(facebookId, texture =>
                {
                    icon = texture;
                    IconChanged(texture);
                    EventSender.SendEvent(onComplete, texture);
                },
                onError);
        }
    }
}
