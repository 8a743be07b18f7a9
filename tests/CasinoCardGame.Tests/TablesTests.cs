/*
 * Loads the shipped cards and localization tables through UDB and checks them. The deck test draws
 * until IsEmpty and checks that there are 52 distinct cards whose weight equals the rank's value
 * and whose icon is named rank, "Of", suit. The phrase test checks one record with English and
 * Spanish text for each PhraseId except None, and the three format slots in the victory and defeat
 * texts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CasinoCardGame.Data;
using CasinoCardGame.Data.Tables;
using CasinoCardGame.Logic.Cards;
using CasinoCardGame.Logic.Decks;
using UnityEngine;
using ValviLix.UnityDatabase;
using Xunit;

namespace CasinoCardGame.Tests
{
    /// <summary>
    /// The shipped tables, loaded through UDB from Resources as the game loads them.
    /// </summary>
    public sealed class TablesTests : GameTest
    {
        public TablesTests()
        {
            // Each test starts from a reset engine, with no launch.
            Engine.Reset();
        }

        [Fact]
        public void DeckDealsEachOfTheFiftyTwoCardsOnce()
        {
            IDeck deck = new Deck();
            var cards = new List<ICard>();
            while (!deck.IsEmpty)
            {
                cards.Add(deck.Get());
            }

            Assert.Equal(52, cards.Count);
            // No suit-and-rank pair or id repeats across the 52 draws.
            Assert.Equal(52, cards.Select(c => (c.Suit, c.Rank)).Distinct().Count());
            Assert.Equal(52, cards.Select(c => c.Id).Distinct().Count());
            Assert.All(cards, c =>
                {
                    Assert.NotEqual(CardSuit.None, c.Suit);
                    // CardRank's values must equal the weights, ace 1 to king 13.
                    Assert.Equal((int)c.Rank, c.Weight);          // Ace 1 ... King 13
                    Assert.Equal(c.Rank + "Of" + c.Suit, c.Icon.name);
                });
            // Drawing from an empty deck gives null.
            Assert.Null(deck.Get());
        }

        /// <summary>
        /// None labels nothing (TextController skips it), so it needs no text.
        /// </summary>
        [Fact]
        public void EveryPhraseHasAnEnglishAndASpanishText()
        {
            var records = UDB.RuntimeInstance.GetTableDirectly<LocalizationTable>().Records.ToList();
            foreach (var id in Enum.GetValues<PhraseId>().Where(id => id != PhraseId.None))
            {
                // Exactly one record per phrase; a duplicate or missing one fails.
                var record = Assert.Single(records, r => r.PhraseId == id);
                Assert.False(string.IsNullOrWhiteSpace(record.InEnglish), id + " in English");
                Assert.False(string.IsNullOrWhiteSpace(record.InSpanish), id + " in Spanish");
            }

            // GameOverWindow formats these with the win condition, the team and the score.
            foreach (var record in records.Where(r => r.PhraseId == PhraseId.VictoryMessage || r.PhraseId == PhraseId.DefeatMessage))
            {
                // Both languages must hold the {0}, {1} and {2} slots.
                Assert.All(new[] { "{0}", "{1}", "{2}" }, arg =>
                    {
                        Assert.Contains(arg, record.InEnglish);
                        Assert.Contains(arg, record.InSpanish);
                    });
            }
        }
    }
}
