using System;
using UnityLibrary.Additions;
using UnityLibrary.Social.Facebook;

namespace UnityLibrary.Social
{
    /// <summary>
    /// Hands out the social platforms. Facebook is initialised once, on the first request; requests made
    /// while it initialises are answered when it is ready.
    /// </summary>
    public sealed class SocialManager
    {
        private readonly FacebookPlatform facebook = new FacebookPlatform();

        /// <summary>
        /// The requests to answer once Facebook is ready; null unless it is initialising.
        /// </summary>
        private Action<IFacebookPlatform> waitingForFacebook;

        public void GetFacebook(Action<IFacebookPlatform> onReady)
        {
            if (!FB.IsInitialized)
            {
                waitingForFacebook = onReady ?? delegate { };
                FB.Init(OnFacebookInitialized);
            }
            else if (waitingForFacebook != null)
            {
                waitingForFacebook += onReady;
            }
            else
            {
                EventSender.SendEvent<IFacebookPlatform>(onReady, facebook);
            }
        }

        private void OnFacebookInitialized()
        {
            var waiting = waitingForFacebook;
            waitingForFacebook = null;
            EventSender.SendEvent<IFacebookPlatform>(waiting, facebook);
        }
    }
}
