/*
 * Checks the coin shop: a first visit signs in once and lists three packs, unpaid or unknown buys
 * leave the server balance at zero, and a paid buy credits its pack's coins. Each test launches
 * anew in the constructor. BillingStandIn's Requested list records the sku of each request and
 * PurchasesPay decides whether purchases succeed. ServerPoints reads the balance on the dev
 * server, and the Points label shows it on screen.
 */
using System;
using System.IO;
using CasinoCardGame.Logic;
using CasinoCardGame.Logic.Profiles;
using Host;
using OnePF;
using PlayerIOClient;
using UnityEngine;
using UnityLibrary.Services;
using Xunit;

namespace CasinoCardGame.Tests
{
    /// <summary>
    /// The coin shop over the billing stand-in.
    /// </summary>
    public sealed class ShopTests : GameTest
    {
        private const string Item = "Canvas/Shop/Grid/ShopItem(Clone)";

        public ShopTests()
        {
            // xUnit builds a new instance per test, so each test starts from a fresh launch.
            Assert.True(Launcher.Launch());
        }

        private static int ServerPoints()
        {
            // The signed-in profile's "Points" field in PlayerObjects on the dev server.
            return DevServer.GetInt("PlayerObjects", Container.Get<IPlayerProfile>().Id, "Points");
        }

        [Fact]
        public void ShopSignsInAsTheGuestOnceThenShowsThePacks()
        {
            Assert.Null(Screen.Click("Canvas/MainMenu/ShopButton"));
            // A panel covers the screen while signing in and is gone a second later.
            Assert.True(Screen.Shown("Canvas/Panel"));
            Engine.RunFor(1f);
            Assert.False(Screen.Shown("Canvas/Panel"));
            Assert.Equal(2, DevServer.SignIns.Count);
            Assert.True(Screen.Shown("Canvas/MainMenu/FacebookButton"));

            var look = Screen.Look();
            // Clones after the first get "#2" and "#3" suffixes; prices are formatted with two
            // decimals.
            foreach (var (suffix, points, price) in new[] { ("", 500, 0.99f), ("#2", 750, 1.49f), ("#3", 1500, 2.99f) })
            {
                Assert.Contains(Item + suffix + "/Points \"" + points + " coins\"", look);
                Assert.Contains(Item + suffix + "/Coin <Coins" + points + ">", look);
                Assert.Contains(Item + suffix + "/Price \"Price: " + price.ToString("N2") + "\"", look);
            }
            Assert.Null(Screen.Find(Item + "#4"));

            // Signed in now: the shop opens at once, with no second sign-in.
            Click("Canvas/Shop/BackButton");
            Assert.Null(Screen.Click("Canvas/MainMenu/ShopButton"));
            Assert.True(Screen.Shown("Canvas/Shop"));
            Engine.RunFor(1f);
            // The sign-in count stays at 2 on the second visit, so no new sign-in took place.
            Assert.Equal(2, DevServer.SignIns.Count);
            Assert.Null(Screen.Find(Item + "#4"));
        }

        [Fact]
        public void UnpaidOrUnknownBuyLeavesTheBalance()
        {
            Click("Canvas/MainMenu/ShopButton");

            var log = Logged(() => Click(Item + "/BuyButton"));
            Assert.Contains("[Error] ShopItemViewer: purchase failed!", log);
            // One request, for the first pack's sku, reached billing.
            Assert.Equal(new[] { "sku_500" }, BillingStandIn.Requested);
            Assert.Equal(0, ServerPoints());
            Assert.Equal("Points: 0", Screen.TextOf("Canvas/Points"));

            // Only the three packs are sold: another count asks billing for nothing.
            log = Logged(() => UnityEngine.Object.FindObjectOfType<OpenIABLogic>().BuyCoins(100));
            // A count matching no pack is rejected before any billing request.
            Assert.Contains("[Error] Unknown purchase data!", log);
            Assert.Single(BillingStandIn.Requested);
        }

        [Fact]
        public void PaidBuyCreditsThatPacksPoints()
        {
            BillingStandIn.PurchasesPay = true;
            Click("Canvas/MainMenu/ShopButton");

            var log = Logged(() => Click(Item + "#3/BuyButton"));
            Assert.Contains("consumePurchaseSucceededEvent", log);
            Assert.Equal(1500, ServerPoints());
            Assert.Equal("Points: 1500", Screen.TextOf("Canvas/Points"));

            // The next answer reaches only the next buyer: the last one stopped listening.
            BillingStandIn.PurchasesPay = false;
            log = Logged(() => Click(Item + "/BuyButton"));
            // Exactly one failure line: the #3 item no longer answers billing results.
            Assert.Single(log.Split('\n'), line => line.Contains("ShopItemViewer: purchase failed!"));
            // Requests are recorded in order; the failed one adds no points.
            Assert.Equal(new[] { "sku_1500", "sku_500" }, BillingStandIn.Requested);
            Assert.Equal(1500, ServerPoints());
        }
    }
}
