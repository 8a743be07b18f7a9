/*
 * Shared base for player profiles. It holds the money pouch and name data and exposes them through
 * explicit IPlayerProfile members, while subclasses supply the id and the icon loading. The object
 * reports IPlayerProfile as both its service type and its viewer target type, so lookups by that
 * interface find it.
 */
using System;
using UnityEngine;
using UnityLibrary.Metagame.Pouch;
using UnityLibrary.Services;
using UnityLibrary.View;
using UnityLibrary.Additions;

namespace CasinoCardGame.Logic.Profiles
{
    public abstract class BasePlayerProfile : IPlayerProfile, IService, IViewerTarget
    {
        protected BasePlayerProfile(IPouch<int> moneyPouch)
        {
            this.moneyPouch = moneyPouch;
        }

        string IPlayerProfile.Id
        {
            get { return Id; }
        }

        protected abstract string Id { get; }

        IPouch<int> IPlayerProfile.MoneyPoch
        {
            get { return moneyPouch; }
        }

        protected abstract void GetIcon(Action<Texture2D> onSuccess, Action onError);

        void IPlayerProfile.GetIcon(Action<Texture2D> onSuccess, Action onError)
        {
            GetIcon(onSuccess, onError);
        }

        /// <summary>
        /// Protected and not readonly, so subclass constructors can replace it with their own name.
        /// </summary>
        protected NameData nameData = new NameData();
        /// <summary>
        /// The constructor overwrites this default with its argument, so the pouch is whatever the
        /// subclass passes in.
        /// </summary>
        private readonly IPouch<int> moneyPouch = new IntPouch();

        NameData IPlayerProfile.Name
        {
            get { return nameData; }
        }


        Type IViewerTarget.TargetType
        {
            get { return typeof(IPlayerProfile); }
        }

        object IViewerTarget.Target
        {
            get { return this; }
        }

        Type IService.ServiceType
        {
            get { return typeof(IPlayerProfile); }
        }
    }
}
