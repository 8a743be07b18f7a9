/*
 * Calls library code directly instead of through screens: the partition helpers,
 * MultiplayerSerializer round trips and its handling of missing values, the composite analytics
 * dispatcher, the Flurry platform's Init without data, the pooled file loader, random names and
 * the test deck. Logged captures what each call prints to the console, and the tests search that
 * text for the error or warning lines each case must produce. Most tests need no launch; the
 * loader test launches so the loaders have their host object.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CasinoCardGame.Data.Tables;
using CasinoCardGame.Logic;
using CasinoCardGame.Logic.Decks;
using CasinoCardGame.Logic.Profiles;
using CasinoCardGame.Logic.Support;
using CasinoCardGame.Serialization;
using CasinoCardGameServer.Serialization;
using Host;
using UnityEngine;
using UnityLibrary.Loaders;
using UnityLibrary.Social.Analytics;
using ValviLix.UnityDatabase;
using Xunit;

namespace CasinoCardGame.Tests
{
    /// <summary>
    /// The library calls that no screen reaches: partitions, the multiplayer serializer,
    /// analytics, loaders, random names and the test deck.
    /// </summary>
    public sealed class LibraryTests : GameTest
    {
        /// <summary>
        /// Serializes the data to the server's string form and reads it back as T, so any field the
        /// serializer drops or renames shows as a mismatch in the assertions.
        /// </summary>
        private static T RoundTrip<T>(object data) where T : class
        {
            return MultiplayerSerializer.Deserialize<T>(MultiplayerSerializer.Serialize(data));
        }

        /// <summary>
        /// An analytics platform that writes its calls to the log, between the other platforms' lines.
        /// </summary>
        private sealed class Recorder : IAnalytic
        {
            private readonly string name;

            public Recorder(string name)
            {
                this.name = name;
            }

            /// <summary>
            /// Each call prints one line led by the recorder's name, so the captured log shows the
            /// order in which the composite reached each platform.
            /// </summary>
            public void TrackEventData(EventData eventData) => Console.WriteLine(name + " track " + eventData.Action);

            public void StartTrackTimingData(TimingData timingData) => Console.WriteLine(name + " start " + timingData.Name);

            public void StopTrackTimingData(TimingData timingData) => Console.WriteLine(name + " stop " + timingData.Name);
        }

        private sealed class Flurry : BaseFlurryAnalyticsPlatform
        {
            /// <summary>
            /// Exposes the inherited data field so the test can see what Init left in it.
            /// </summary>
            public AnalyticsData Data => data;
        }

        [Fact]
        public void PartitionsComeLargestPartsFirstUpToFourteen()
        {
            // The partitions of 4 with the larger parts first; Addendums.Find and
            // MathHelper.FindAddendums must give the same list in the same order.
            var four = new[] { "4", "3 1", "2 2", "2 1 1", "1 1 1 1" };
            Assert.Equal(four, Addendums.Find(4).Select(p => string.Join(" ", p)));
            Assert.Equal(four, MathHelper.FindAddendums(4).Lines.Select(l => string.Join(" ", l.Addendums)));
            // 14 has 135 partitions, the last one fourteen ones.
            Assert.Equal(135, Addendums.Find(14).Count(p => p.Sum() == 14));
            Assert.Equal(14, MathHelper.FindAddendums(14).Lines.Last().Addendums.Count());

            // 15 is past the supported range, so both helpers return nothing and log an error.
            var log = Logged(() =>
                {
                    Assert.Empty(Addendums.Find(15));
                    Assert.Empty(MathHelper.FindAddendums(15).Lines);
                });
            Assert.Contains("[Error] Addendums: not a valid number!", log);
            Assert.Contains("[Error] MathHelper.FindAddendums: not a valid number!", log);
        }

        [Fact]
        public void SerializerGivesBackEachDataType()
        {
            // The icon bytes 0 and 255 cover both ends of the byte range. The second player's
            // empty icon must come back empty, which leaves a trailing space in the joined line.
            var teams = RoundTrip<TeamsData>(new TeamsData(new[] { new PlayerData("p1", "Ann", "Annie", "1", new byte[] { 0, 255 }), new PlayerData("p2", "Bob", "Bobby", "2", new byte[0]) }));
            Assert.Equal(new[] { "p1 Ann Annie 1 0,255", "p2 Bob Bobby 2 " }, teams.Players.Select(p => p.PlayerId + " " + p.PlayerName + " " + p.PlayerNickname + " " + p.TeamNumber + " " + string.Join(",", p.PlayerIcon)));
            var cards = RoundTrip<CardsData>(new CardsData("p1", new[] { 3, 52 }));
            Assert.Equal("p1 3,52", cards.PlayerId + " " + string.Join(",", cards.Cards));
            // The second cell has an empty ForbiddenPlayerId, which shows as the double space in
            // its expected line.
            var table = RoundTrip<TableData>(new TableData(new[] { new CellData(new[] { 1, 6 }, true, "p2", false, 7), new CellData(new[] { 9 }, false, "", true, 9) }));
            Assert.Equal(new[] { "1,6 True p2 False 7", "9 False  True 9" }, table.Cells.Select(c => string.Join(",", c.Cards) + " " + c.Construct + " " + c.ForbiddenPlayerId + " " + c.Duplicate + " " + c.Weight));
            var pile = RoundTrip<PileData>(new PileData("p3", new[] { 1, 2 }, new[] { 2 }));
            Assert.Equal("p3 1,2 2", pile.PlayerId + " " + string.Join(",", pile.Cards) + " " + string.Join(",", pile.CleanCards));
            var sticker = RoundTrip<StickerData>(new StickerData("p1", "p2", new byte[] { 7, 200 }));
            Assert.Equal("p1 p2 7,200", sticker.SenderId + " " + sticker.ReceiverId + " " + string.Join(",", sticker.Sticker));
            var turn = RoundTrip<TurnOverData>(new TurnOverData(13, "p4"));
            Assert.Equal("13 p4", turn.CardId + " " + turn.PlayerId);
            var over = RoundTrip<GameOverData>(new GameOverData(true, 2, false, true, true));
            Assert.Equal("True 2 False True True", over.Win + " " + over.TeamNumber + " " + over.Disconnect + " " + over.Points + " " + over.FullHouseClean);

            // Hand-written JSON pins the wire keys PlayerData reads: id, name, nickname,
            // team_number and user_icon.
            var player = MultiplayerSerializer.Deserialize<PlayerData>("{\"id\":\"p5\",\"name\":\"Cy\",\"nickname\":\"Cyan\",\"team_number\":\"1\",\"user_icon\":[4,5]}");
            Assert.Equal("p5 Cy Cyan 1 4,5", player.PlayerId + " " + player.PlayerName + " " + player.PlayerNickname + " " + player.TeamNumber + " " + string.Join(",", player.PlayerIcon));
        }

        [Fact]
        public void SerializerGivesEmptyObjectsForMessagesWithoutTheirValues()
        {
            // Each message has one needed value set to null or left out, and each must come back
            // as an empty object with default values, not partial data.
            var log = Logged(() =>
                {
                    Assert.Empty(MultiplayerSerializer.Deserialize<TeamsData>("{\"player_0\":null}").Players);
                    Assert.Empty(MultiplayerSerializer.Deserialize<TableData>("{\"cell_0\":{\"cards\":null,\"construct\":true,\"forbidden_player_id\":\"\",\"duplicate\":false,\"weight\":1}}").Cells);
                    var cards = MultiplayerSerializer.Deserialize<CardsData>("{\"id\":\"p1\",\"cards\":null}");
                    // The id was present, yet a null card list empties the whole object, so
                    // PlayerId comes back empty too.
                    Assert.Equal("", cards.PlayerId + string.Join(",", cards.Cards));
                    var pile = MultiplayerSerializer.Deserialize<PileData>("{\"id\":null,\"cards\":[1],\"clean\":[]}");
                    Assert.Equal("", pile.PlayerId + string.Join(",", pile.Cards) + string.Join(",", pile.CleanCards));
                    var sticker = MultiplayerSerializer.Deserialize<StickerData>("{\"sender_id\":\"p1\",\"receiver_id\":null,\"sticker\":[1]}");
                    Assert.Equal("", sticker.SenderId + sticker.ReceiverId + string.Join(",", sticker.Sticker));
                    var over = MultiplayerSerializer.Deserialize<GameOverData>("{\"win\":true,\"team_number\":2,\"disconnect\":null,\"points\":true,\"full house clean\":false}");
                    // win and points were true in the JSON but come back False: once disconnect is
                    // null, none of the values is kept.
                    Assert.Equal("False 0 False False False", over.Win + " " + over.TeamNumber + " " + over.Disconnect + " " + over.Points + " " + over.FullHouseClean);
                });
            // Expects one error line for each of the six Deserialize calls above.
            Assert.Equal(6, log.Split('\n').Count(l => l == "[Error] MultiplayerSerializer: received object does not contain needed information!"));
        }

        [Fact]
        public void CompositeAnalyticsCallsEveryPlatformInOrder()
        {
            // The editor platform sits between two recorders, so its line must appear in the
            // middle of each call's three lines.
            IAnalytic analytics = new CompositeAnalyticsPlatform(new IAnalytic[] { new Recorder("first"), new EditorAnalyticsPlatform(), new Recorder("last") });
            var log = Logged(() =>
                {
                    analytics.TrackEventData(new EventData { Action = "win" });
                    analytics.StartTrackTimingData(new TimingData { Name = "round" });
                    analytics.StopTrackTimingData(new TimingData { Name = "round" });
                });
            const string editor = "[Log] Analytics dont work in editor";
            // The log is split on NewLine; the last empty string comes from the line break after
            // the final line.
            Assert.Equal(new[] { "first track win", editor, "last track win", "first start round", editor, "last start round", "first stop round", editor, "last stop round", "" },
                log.Split(Environment.NewLine));
        }

        [Fact]
        public void FlurryInitWithoutAnalyticsDataLogsAndKeepsAnEmptyOne()
        {
            // There is no launch here: the engine is only reset, and Init runs on a bare Flurry
            // that was given no data.
            Engine.Reset();
            var flurry = new Flurry();
            Assert.Contains("[Error] SocialManager: invalid value of AnalyticsData", Logged(flurry.Init));
            // Init puts an empty object in place of the missing data, with no keys and Flurry
            // turned off.
            Assert.NotNull(flurry.Data);
            Assert.Equal("", flurry.Data.FlurryAndroidKey + flurry.Data.FlurryIOSKey);
            Assert.False(flurry.Data.UseFlurryAnalytic);
        }

        [Fact]
        public void LoaderUnderMonoLoadersLoadsFileUrlsAndReportsMissingOnes()
        {
            Assert.True(Launcher.Launch());
            var loader = LoadersFactory.Instance.GetLoader();
            // A second GetLoader call returns the same loader, and that loader is the only child
            // of the _MonoLoaders object.
            Assert.Same(loader, LoadersFactory.Instance.GetLoader());
            var parent = GameObject.Find("_MonoLoaders").transform;
            Assert.Equal(1, parent.childCount);
            Assert.Same(loader, parent.GetChild(0).GetComponent<MonoLoader>());

            var url = new Uri(Path.Combine(Folder, "data.txt")).AbsoluteUri;
            File.WriteAllText(Path.Combine(Folder, "data.txt"), "hello");
            LoaderData loaded = null;
            string error = null;
            loader.Load(url, data => loaded = data, e => error = e);
            // ReadyToLoad is false while a load is under way and true again once the callback has
            // run, which RunUntil waits for within one virtual second.
            Assert.False(loader.ReadyToLoad);
            Assert.True(Engine.RunUntil(() => loaded != null, 1f));
            // "hello" is 5 bytes, so Bytes.Length is 5.
            Assert.Equal(url + " hello 5", loaded.Url + " " + loaded.Text + " " + loaded.Bytes.Length);
            Assert.True(loader.ReadyToLoad);

            // The success callback here would set loaded to null, so loaded still being set shows
            // that only the error callback ran.
            loader.Load(url.Replace("data.txt", "missing.txt"), data => loaded = null, e => error = e);
            Assert.True(Engine.RunUntil(() => error != null, 1f));
            Assert.NotNull(loaded);
        }

        [Fact]
        public void RandomNamePicksFromItsLists()
        {
            // 200 draws are enough to see every entry of the three first names and three surnames.
            var names = Enumerable.Range(0, 200).Select(i => NameData.RandomName).ToList();
            Assert.Equal(new[] { "Nemo", "Quill", "Tobin" }, names.Select(n => n.Name).Distinct().OrderBy(n => n));
            Assert.Equal(new[] { "Ashgrove", "Brightwater", "Stonefield" }, names.Select(n => n.Surename).Distinct().OrderBy(n => n));
        }

        [Fact]
        public void TestDeckDealsTwelveShippedCardsOnceEach()
        {
            Engine.Reset();
            IDeck deck = new TestDeck();
            var dealt = new List<int>();
            // Draws until IsEmpty; the ids must be the first 12 CardsTable records with no
            // repeats, in any order.
            while (!deck.IsEmpty)
            {
                dealt.Add(deck.Get().Id);
            }
            var shipped = UDB.RuntimeInstance.GetTableDirectly<CardsTable>().Records.Take(12).Select(r => r.Id);
            Assert.Equal(shipped.OrderBy(id => id), dealt.OrderBy(id => id));
            Assert.Equal(12, dealt.Distinct().Count());
            // A draw on the empty deck returns null and logs a warning.
            Assert.Contains("[Warning] Deck: no any cards at deck", Logged(() => Assert.Null(deck.Get())));
        }
    }
}
