/*
 * Service for the player account: an id, a name, an int money pouch, and an icon delivered through
 * a success or an error callback.
 */
using System;
using UnityLibrary.Metagame.Pouch;
using UnityLibrary.Services;
using UnityEngine;


namespace CasinoCardGame.Logic.Profiles
{
    public interface IPlayerProfile : IService
    {
        string Id { get; }

        IPouch<int> MoneyPoch { get; }

        NameData Name { get; }
        void GetIcon(Action<Texture2D> onSuccess, Action onError);
    }
}
