/*
 * Extends Unity's IUserProfile with icon loading through optional callbacks and an IconChanged
 * event carrying the texture.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;


namespace UnityLibrary.Social.Kongregate
{
    public interface IKongregateProfile : IUserProfile
    {
        event Action<Texture2D> IconChanged;

        void LoadIcon(Action<Texture2D> onComplete = null, Action<KongregateErrorResult> onError = null);
    }
}
