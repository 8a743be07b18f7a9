using System;
using System.Collections.Generic;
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

        private List<Action<IFacebookPlatform>> waitingForFacebook;

        public void GetFacebook(Action<IFacebookPlatform> onReady)
        {
            if (!FB.IsInitialized)
            {
                waitingForFacebook = new List<Action<IFacebookPlatform>> { onReady };
                FB.Init(OnFacebookInitialized);
            }
            else if (waitingForFacebook != null)
            {
                waitingForFacebook.Add(onReady);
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
            if (waiting != null)
            {
                foreach (var onReady in waiting)
                {
                    EventSender.SendEvent<IFacebookPlatform>(onReady, facebook);
                }
            }
        }
    }
}
