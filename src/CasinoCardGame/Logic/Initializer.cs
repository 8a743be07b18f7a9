/*
 * Starts the game by authenticating with the server platform and then loads the main menu scene
 * whether or not that succeeds. A successful login puts the returned profile into the service
 * container. A failed one puts in a guest profile whose name is kept in PlayerPrefs, so the same
 * device gets the same guest again on later launches.
 */
using System;
using CasinoCardGame.Data.Errors;
using CasinoCardGame.Logic.Profiles;
using CasinoCardGame.Logic.Server;
using UnityEngine;
using UnityLibrary.Additions;
using UnityLibrary.Services;

namespace CasinoCardGame.Logic
{
    public sealed class Initializer : MonoBehaviour
    {
        private const string GUEST_USERNAME_KEY = "GuestUsername";

        private void Start()
        {
            // Keeps the player loop running while the application window has no focus.
            Application.runInBackground = true;

            Singletone<ServerPlatform>.Instance.Authenticate(
                profile =>
                    {
                        Container.Add(profile);
                        Application.LoadLevel("MainMenu");
                    },
                error =>
                    {
                        var guestUserName = PlayerPrefs.GetString(GUEST_USERNAME_KEY, string.Empty);
                        if (string.IsNullOrEmpty(guestUserName))
                        {
                            // Made only when no guest name is stored yet, e.g. "guest" followed by
                            // a new GUID. It is saved at once, so every later failed login reuses
                            // it.
                            guestUserName = "guest" + Guid.NewGuid();
                            PlayerPrefs.SetString(GUEST_USERNAME_KEY, guestUserName);
                        }

                        // The profile id and the shown name are both the stored guest name with
                        // "simple" in front. The money pouch starts new on every launch.
                        Container.Add(new GuestPlayerProfile("simple" + guestUserName, new UnityLibrary.Metagame.Pouch.IntPouch()));
                        Application.LoadLevel("MainMenu");
                    });
        }
    }
}
