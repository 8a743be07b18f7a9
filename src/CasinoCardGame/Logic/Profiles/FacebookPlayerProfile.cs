/*
 * Profile for a player signed in through Facebook. The name comes from the Facebook user name, the
 * icon from the Facebook profile, and the id from the Facebook id with "fb" added.
 */
using System;
using UnityEngine;
using UnityLibrary.Metagame.Pouch;
using UnityLibrary.Social;
using UnityLibrary.Social.Facebook;

namespace CasinoCardGame.Logic.Profiles
{
    public sealed class FacebookPlayerProfile : BasePlayerProfile
    {
        public FacebookPlayerProfile(IFacebookProfile facebookProfile, IPouch<int> moneyPouch)
            : base(moneyPouch)
        {
            this.facebookProfile = facebookProfile;
            this.nameData = new NameData(facebookProfile.userName, string.Empty);
        }

        readonly IFacebookProfile facebookProfile;

        protected override string Id
        {
            // Computed again on every read from the Facebook profile's id.
            get { return GenerateFacebookIdentityKey(facebookProfile.id); }
        }

        protected override void GetIcon(Action<Texture2D> onSuccess, Action onError)
        {
            // The social error is dropped; onError gets no arguments and is called only when it is
            // given.
            facebookProfile.LoadIcon(onSuccess, socialError =>
                {
                    if (onError != null)
                        onError();
                });
        }

        /// <summary>
        /// Adds "fb" unless the id already contains it anywhere; e.g. "12345" gives "fb12345", and
        /// "fb12345" stays as it is.
        /// </summary>
        public static string GenerateFacebookIdentityKey(string facebookId)
        {
            var fbKey = facebookId;
            if (!fbKey.Contains("fb"))
                fbKey = "fb" + fbKey;
            return fbKey;
        }
    }
}
