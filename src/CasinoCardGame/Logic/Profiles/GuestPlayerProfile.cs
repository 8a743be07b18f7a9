/*
 * Profile for a player without a server login, whose id also serves as the display name.
 */
using System;
using UnityEngine;
using UnityLibrary.Additions;
using UnityLibrary.Metagame.Pouch;

namespace CasinoCardGame.Logic.Profiles
{
    public sealed class GuestPlayerProfile : BasePlayerProfile
    {
        private readonly string id = string.Empty;

        public GuestPlayerProfile(string id, IPouch<int> moneyPouch)
            : base(moneyPouch)
        {
            this.id = id;
            this.nameData = new NameData(id, string.Empty);
        }
        /// <summary>
        /// Guests have no icon: every request logs an error and passes onError to EventSender.
        /// </summary>
        protected override void GetIcon(Action<Texture2D> onSuccess, Action onError)
        {
            Debug.LogError("GuestPlayerProfile: can't set icon! No functional!");
            EventSender.SendEvent(onError);
        }

        protected override string Id
        {
            get { return id; }
        }
    }
}
