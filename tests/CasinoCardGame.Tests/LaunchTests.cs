using System;
using CasinoCardGame.Logic;
using CasinoCardGame.Logic.Profiles;
using Host;
using PlayerIOClient;
using UnityEngine;
using UnityLibrary.Services;
using Xunit;

namespace CasinoCardGame.Tests
{
    /// <summary>
    /// The launch through Init into the main menu, as the device's guest.
    /// </summary>
    public sealed class LaunchTests : GameTest
    {
        private static string StoredGuest()
        {
            // The name is read back from PlayerPrefs, so a second launch in the same test sees
            // what the first one stored.
            var guest = PlayerPrefs.GetString("GuestUsername");
            Assert.StartsWith("guest", guest);
            return guest;
        }

        private static void AssertGuestRegistered(string guest)
        {
            var profile = Assert.IsType<GuestPlayerProfile>(Container.Get<IPlayerProfile>());
            // The profile id is the stored name with "simple" in front; the same string is
            // expected as the sign-in and lobby user id.
            Assert.Equal("simple" + guest, ((IPlayerProfile)profile).Id);
        }

        [Fact]
        public void LaunchShowsTheMenuSignedInAsTheGuest()
        {
            Assert.True(Launcher.Launch());

            var guest = StoredGuest();
            AssertGuestRegistered(guest);
            Assert.Equal(new[] { "simple" + guest }, DevServer.SignIns);
            Assert.NotNull(Container.Get<GameLobby>());
            Assert.Equal(new[] { "simple" + guest }, DevServer.FindRoom("Lobby").UserIds);
            Assert.False(Screen.Shown("Canvas/Loading"));
            var look = Screen.Look();
            Assert.Contains("Canvas/Points \"Points: 0\"", look);
            Assert.Contains("Canvas/MainMenu/PracticeButton/Text \"Practice\"", look);
            Assert.Contains("Canvas/MainMenu/ShopButton [button]", look);
        }

        [Fact]
        public void UnreachableServerKeepsTheSameStoredGuestOnEveryLaunch()
        {
            Environment.SetEnvironmentVariable("PLAYERIO_UNREACHABLE", "1");

            // The menu stays hidden: the lobby is never joined without a sign-in.
            Assert.False(Launcher.Launch(5f));
            Assert.Equal(1, Application.loadedLevel);
            Assert.True(Screen.Shown("Canvas/Loading"));
            var guest = StoredGuest();
            AssertGuestRegistered(guest);

            // The second launch uses the same prefs file and must reuse the stored name, and
            // SignIns stays empty because no sign-in reached the server.
            Assert.False(Launcher.Launch(5f));
            Assert.Equal(guest, StoredGuest());
            AssertGuestRegistered(guest);
            Assert.Empty(DevServer.SignIns);
        }
    }
}
