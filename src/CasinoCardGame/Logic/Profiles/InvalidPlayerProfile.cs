using System;
using UnityEngine;

using UnityLibrary.Additions;
using UnityLibrary.Metagame.Pouch;
using UnityLibrary.Services;

namespace CasinoCardGame.Logic.Profiles {
    /// <summary>
    /// Invalid game player profile. 1NV@L1D! (OMG!)
    /// </summary>
    public sealed class InvalidPlayerProfile : IPlayerProfile, IService {
        #region IPlayerProfile implementation
        /// <summary>
        /// Gets the identifier.
        /// </summary>
        /// <value>The identifier.</value>
        string IPlayerProfile.Id {
            get {
                // Every read logs a warning, so callers in loops will flood the log.
                Debug.LogWarning("InvalidGamePlayerProfile: id empty due to profile invalid.");
                return string.Empty;
            }
        }

        /// <summary>
        /// Gets the money poch.
        /// </summary>
        /// <value>The money poch.</value>
        IPouch<int> IPlayerProfile.MoneyPoch {
            get {
                Debug.LogWarning("InvalidGamePlayerProfile: profile is invalid, return empty pouch.");
                // A new empty pouch is returned on each read, so changes to it are not kept.
                return new IntPouch();
            }
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>The name.</value>
        NameData IPlayerProfile.Name {
            get {
                Debug.LogWarning("InvalidGamePlayerProfile: return default name data due to invalid profile.");
                // A fresh object is created each time, with a fixed name not taken from the random
                // lists.
                return new NameData("Nemo", "Ololo");
            }
        }

        /// <summary>
        /// Gets this profile icon.
        /// </summary>
        /// <param name="onSuccess">On success callback.</param>
        /// <param name="onError">On error callback.</param>
        void IPlayerProfile.GetIcon(System.Action<Texture2D> onSuccess, System.Action onError) {
            Debug.LogWarning("InvalidGamePlayerProfile: return onError to invalid profile.");
            // Always fails; onSuccess is never called for this profile.
            EventSender.SendEvent(onError);
        }
        #endregion

        #region IService implementation

        /// <summary>
        /// Gets the type of the service.
        /// </summary>
        /// <value>The type of the service.</value>
        Type IService.ServiceType {
            get {
                // Registers under the interface type so it can stand in for a real profile.
                return typeof(IPlayerProfile);
            }
        }
        #endregion
    }
}
