/*
 * Extends Unity's IUserProfile with an int score, an IsUser flag, icon loading through optional
 * callbacks, and an IconChanged event.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;


namespace UnityLibrary.Social.Facebook
{
    public interface IFacebookProfile : IUserProfile
    {
        event Action<Texture2D> IconChanged;

        int Score { get; }

        void LoadIcon(Action<Texture2D> onComplete = null, Action<SocialErrorResult> onError = null);

        bool IsUser { get; }
    }
}
