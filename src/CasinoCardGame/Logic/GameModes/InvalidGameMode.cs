/*
 * A fallback game mode whose IGameMode members only log an error through Unity's Debug.LogError
 * and return, so a caller holding it gets no game behaviour but also no exception. As a service,
 * it reports IGameMode as its service type.
 */
using System;
using System.Collections.Generic;
using CasinoCardGame.Data;
using CasinoCardGame.Logic.Profiles;
using CasinoCardGame.Logic.Team;
using UnityEngine;
using UnityLibrary.Services;

namespace CasinoCardGame.Logic.GameModes
{
    public sealed class InvalidGameMode : IGameMode, IService
    {
        /// <summary>
        /// Each event starts with an empty delegate, so raising it never needs a null check; this
        /// class never raises any of them.
        /// </summary>
        public event Action<GameOverResults, ITeam, PhraseId> GameIsOver = delegate { };
        public event Action RoundIsOver = delegate { };
        public event Action<bool> TrailAvailable = delegate { };
        public event Action<bool> CaptureAvailable = delegate { };
        public event Action<bool> ConstructAvailable = delegate { };
        public event Action<bool> DuplicateAvailable = delegate { };
        public event Action<IGamePlayerProfile, IGamePlayerProfile, IEnumerable<IGamePlayerProfile>> PlayerChanged = delegate { };

        IEnumerable<ITeam> IGameMode.Teams
        {
            get
            {
                Debug.LogError("InvalidGameMode: failed get teams.");
                // A new empty list is built on every access, so callers enumerate zero teams
                // rather than getting null.
                return new List<ITeam>();
            }
        }

        void IGameMode.Begin()
        {
            Debug.LogError("InvalidGameMode: failed Begin.");
        }

        void IGameMode.Trail()
        {
            Debug.LogError("InvalidGameMode: failed Trail.");
        }

        void IGameMode.Capture()
        {
            Debug.LogError("InvalidGameMode: failed Capture.");
        }

        void IGameMode.Construct()
        {
            Debug.LogError("InvalidGameMode: failed Construct.");
        }

        void IGameMode.Duplicate()
        {
            Debug.LogError("InvalidGameMode: failed Duplicate.");
        }

        void IGameMode.End()
        {
            Debug.LogError("InvalidGameMode: failed End.");
        }

        Type IService.ServiceType
        {
            get
            {
                // Reports the interface rather than this concrete class as the service type.
                return typeof(IGameMode);
            }
        }
    }
}
