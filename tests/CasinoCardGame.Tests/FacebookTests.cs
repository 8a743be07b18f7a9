using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Facebook;
using Host;
using PlayerIOClient;
using UnityEngine;
using Xunit;
using Screen = Host.Screen;

namespace CasinoCardGame.Tests
{
    /// <summary>
    /// Facebook through the main menu: sign-in with the account merge, a refused sign-in, the
    /// invitable friends pages with their invitation, and TestInvites' "test" button.
    /// </summary>
    public sealed class FacebookTests : GameTest
    {
        private const string FacebookButton = "Canvas/MainMenu/FacebookButton";
        private const string Friends = "Canvas/Users/Facebook/";

        /// <summary>
        /// A Graph file for Ann Smith (1001) with two pages of invitable friends (1-30, 31-60);
        /// friend i's photo is an i x i PNG in the Folder.
        /// </summary>
        private void WriteGraph()
        {
            List<object> Page(int first) => Enumerable.Range(first, 30).Select(i =>
                {
                    var photo = Path.Combine(Folder, "friend" + i + ".png");
                    File.WriteAllBytes(photo, new Texture2D(i, i).EncodeToPNG());
                    return (object)new { id = "AV" + i, name = "Friend " + i, picture = new { data = new { url = new Uri(photo).AbsoluteUri } } };
                }).ToList();
            WriteGraph(new Dictionary<string, object>
            {
                ["me"] = new { id = "1001", name = "Ann Smith" },
                ["me/invitable_friends"] = new { data = Page(1), paging = new { next = "https://graph.facebook.com/v2.5/me/invitable_friends?after=P2" } },
                ["me/invitable_friends?after=P2"] = new { data = Page(31), paging = new { } },
            });
        }

        /// <summary>
        /// The Graph file the Facebook stand-in answers from: path -> response.
        /// </summary>
        private void WriteGraph(Dictionary<string, object> graph)
        {
            var file = Path.Combine(Folder, "graph.json");
            File.WriteAllText(file, JsonSerializer.Serialize(graph));
            Environment.SetEnvironmentVariable("FB_GRAPH_FILE", file);
        }

        private static int Points(string account)
        {
            return DevServer.GetInt("PlayerObjects", account, "Points");
        }

        private static string Guest()
        {
            return "simple" + PlayerPrefs.GetString("GuestUsername");
        }

        /// <summary>
        /// The names on the listed friend rows.
        /// </summary>
        private static List<string> FriendNames()
        {
            return Screen.Look().Where(l => l.StartsWith(Friends + "Content/") && l.Contains("/Name \""))
                .Select(l => l.Substring(l.IndexOf('"')).Trim('"')).ToList();
        }

        [Fact]
        public void SignInMergesActiveGuestIntoFacebookAccount()
        {
            WriteGraph();
            Assert.True(Launcher.Launch());
            Click("Canvas/MainMenu/AddPointsButton");
            var guest = Guest();
            Assert.Equal(100, Points(guest));

            Assert.Null(Screen.Click(FacebookButton));
            Assert.True(Screen.Shown("Canvas/Panel"));
            Engine.RunFor(2f);

            Assert.Equal(new[] { guest, "fb1001" }, DevServer.SignIns);
            Assert.Equal(100, Points("fb1001"));
            Assert.Equal(0, Points(guest));
            Assert.True(Launcher.MenuShown());
            Assert.Contains("fb1001", DevServer.FindRoom("Lobby").UserIds);
            Assert.Contains("Canvas/Points \"Points: 100\"", Screen.Look());
            Assert.False(Screen.Shown(FacebookButton));
            Assert.False(Screen.Shown("Canvas/Panel"));
            Click("Canvas/MainMenu/NicknameButton");
            Assert.Equal("Ann Smith", Screen.TextOf("Canvas/Login/NameInput/Placeholder"));
        }

        [Theory]
        [InlineData(true, "OKButton", 500)]
        [InlineData(true, "CancelButton", 600)]
        [InlineData(false, null, 500)]
        public void SignInWithActiveFacebookAccount(bool activeGuest, string choice, int facebookPoints)
        {
            WriteGraph();
            DevServer.SetInt("PlayerObjects", "fb1001", "Points", 500);
            Assert.True(Launcher.Launch());
            if (activeGuest)
            {
                Click("Canvas/MainMenu/AddPointsButton");
            }

            Click(FacebookButton);
            if (choice != null)
            {
                // Both accounts hold points: "Facebook" keeps its points only, "Guest" adds the guest's.
                Assert.StartsWith("Your guest account has points too.", Screen.TextOf("Canvas/Choice/Text"));
                Assert.Equal("Facebook", Screen.TextOf("Canvas/Choice/OKButton/Text"));
                Assert.Equal("Guest", Screen.TextOf("Canvas/Choice/CancelButton/Text"));
                Click("Canvas/Choice/" + choice);
            }
            Engine.RunFor(1f);

            Assert.False(Screen.Shown("Canvas/Choice"));
            Assert.Equal(facebookPoints, Points("fb1001"));
            Assert.Equal(0, Points(Guest()));
            Assert.Contains("Canvas/Points \"Points: " + facebookPoints + "\"", Screen.Look());
            Assert.False(Screen.Shown(FacebookButton));
        }

        [Fact]
        public void RefusedSignInShowsBadConnectionAndHidesPanel()
        {
            Assert.True(Launcher.Launch());
            Assert.Null(Screen.Click(FacebookButton));
            Assert.True(Screen.Shown("Canvas/Panel"));
            Engine.RunFor(1f);

            Assert.True(Screen.Shown("Canvas/Message"));
            Assert.Equal("No connection to the server.", Screen.TextOf("Canvas/Message/Text"));
            Assert.False(Screen.Shown("Canvas/Panel"));
            Assert.True(Screen.Shown(FacebookButton));
            Assert.Single(DevServer.SignIns);
        }

        [Fact]
        public void ARefusedSecondShopSignInFreesTheMenu()
        {
            WriteGraph();
            Assert.True(Launcher.Launch());
            Click(FacebookButton);
            Assert.Null(Screen.Click("Canvas/MainMenu/ShopButton"));
            Assert.True(Engine.RunUntil(() => DevServer.SignIns.Count == 3, 1f));
            Environment.SetEnvironmentVariable("PLAYERIO_UNREACHABLE", "1");
            Engine.RunFor(1f);
            Assert.False(Screen.Shown("Canvas/Panel"));
            Assert.Equal("No connection to the server.", Screen.TextOf("Canvas/Message/Text"));
        }

        [Fact]
        public void RefusedSignInLeavesTheShopsGuestSignIn()
        {
            Assert.True(Launcher.Launch());
            Click(FacebookButton, "Canvas/Message/OKButton", "Canvas/MainMenu/ShopButton");
            Assert.False(Screen.Shown("Canvas/Message"));
            Assert.Equal(new[] { Guest(), Guest() }, DevServer.SignIns);
            Assert.NotNull(Screen.Find("Canvas/Shop/Grid/ShopItem(Clone)#3"));
        }

        [Fact]
        public void FriendsLoadInBatchesAndInvitedOnesLeaveTheList()
        {
            WriteGraph();
            Assert.True(Launcher.Launch());
            Click("Canvas/MainMenu/UsersButton");
            Assert.Null(Screen.Click("Canvas/Users/FacebookTab"));
            Assert.True(Screen.Shown("Canvas/Loading"));
            Engine.RunFor(1f);

            Assert.False(Screen.Shown("Canvas/Loading"));
            Assert.Equal(Enumerable.Range(1, 50).Select(i => "Friend " + i), FriendNames());
            Assert.Contains(Friends + "Content/FacebookUser(Clone)#7 <picture 7x7> [button]", Screen.Look());
            Click(Friends + "LoadMoreButton");
            Assert.Equal(Enumerable.Range(1, 60).Select(i => "Friend " + i), FriendNames());
            Assert.False(Screen.Shown(Friends + "LoadMoreButton"));

            Click(Friends + "Content/FacebookUser(Clone)#2");
            Click(Friends + "Content/FacebookUser(Clone)#60");
            Click(Friends + "InviteButton");
            var request = Assert.Single(FacebookStandIn.AppRequests);
            Assert.Equal(new[] { "AV2", "AV60" }, request.To);
            Assert.Equal(58, FriendNames().Count);
            Assert.DoesNotContain("Friend 2", FriendNames());
            Assert.DoesNotContain("Friend 60", FriendNames());

            // The next launch on this device does not offer the invited friends again.
            Assert.True(Launcher.Launch());
            Click("Canvas/MainMenu/UsersButton");
            Click("Canvas/Users/FacebookTab");
            Click(Friends + "LoadMoreButton");
            Assert.Equal(58, FriendNames().Count);
            Assert.DoesNotContain("Friend 2", FriendNames());
        }

        [Fact]
        public void LoadMoreWhileThePhotosDownloadWaitsForThem()
        {
            WriteGraph();
            Assert.True(Launcher.Launch());
            Click(FacebookButton, "Canvas/MainMenu/UsersButton");
            Assert.Null(Screen.Click("Canvas/Users/FacebookTab"));
            var manager = UnityLibrary.Services.Container.Get<CasinoCardGame.Logic.FacebookFriendsManager>();
            Assert.True(Engine.RunUntil(() => manager.InvitableFriendsJSON.Count == 10, 1f));
            Click(Friends + "LoadMoreButton");
            Assert.False(Screen.Shown("Canvas/Loading"));
            Assert.Equal(Enumerable.Range(1, 50).Select(i => "Friend " + i), FriendNames());
        }

        [Fact]
        public void NoInvitableFriendsEndTheLoadingAtOnce()
        {
            WriteGraph(new Dictionary<string, object>
            {
                ["me/invitable_friends"] = new { data = new object[0], paging = new { } },
            });
            Assert.True(Launcher.Launch());
            Click("Canvas/MainMenu/UsersButton", "Canvas/Users/FacebookTab");
            Assert.False(Screen.Shown("Canvas/Loading"));
            Assert.Empty(FriendNames());
        }

        [Fact]
        public void TestButtonFetchesInvitableFriendsAndLogsSuccess()
        {
            Assert.True(Launcher.Launch());
            // Facebook refuses the sign-in: after the retries the sequence stops.
            var log = Logged(() =>
                {
                    Engine.ClickGui("test");
                    Engine.RunFor(1f);
                });
            Assert.Contains("[Error] Commands sequence have been stopped, because of FBLoginCommand", log);
            Assert.DoesNotContain("success", log);

            WriteGraph();
            log = Logged(() =>
                {
                    Engine.ClickGui("test");
                    Engine.RunFor(1f);
                });
            Assert.Contains("[Error] Invite received60", log);
            Assert.Contains("[Error] success", log);
        }
    }
}
