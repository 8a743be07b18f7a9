namespace CasinoCardGame.Logic.Decks
{
    using CasinoCardGame.Data.Tables;
    using ValviLix.UnityDatabase;

 using UnityEngine;

    using System.Collections.Generic;
    using System.Linq;
    using CasinoCardGame.Logic.Cards;
    using UnityLibrary.Extensions;

/// <summary>
    /// Logic of the deck for test scene. 
    /// </summary>
    public sealed class TestDeck : IDeck
    {
        /// <summary>
        /// Collection with loaded cards.
        /// </summary>
        private readonly List<ICard> cards = new List<ICard>();

        /// <summary>
        /// Gets a value indicating whether this deck is empty.
        /// </summary>
        bool IDeck.IsEmpty
        {
            get
            {
                return !cards.Any();
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TestDeck"/> class.
        /// </summary>
        public TestDeck()
        {
            var cardsTable = UDB.RuntimeInstance.GetTableDirectly<CardsTable>();
            if (cardsTable == null)
            {
                Debug.LogError("Deck: failed initialize deck due to invalid table");
                return;
            }

            var initCards = new List<ICard>();
            // Takes only the first 12 records, giving a short deck for quick test games; missing
            // records are skipped.
            for (int i = 0; i < 12; i++)
            {
                var record = cardsTable.Records.ElementAtOrDefault(i);
                if (record != null)
                {
                    initCards.Add(new Card(record));
                }                
            }

            // Same one-by-one random shuffle as Deck.
            while (initCards.Any())
            {
                var card = initCards.Random();
                initCards.Remove(card);
                cards.Add(card);
            }
        }

        /// <summary>
        /// Get card from the deck which is currently at the top.
        /// </summary>
        /// 
        /// <returns> CasinoCardGame.Logic.Cards.ICard reference. </returns>
        ICard IDeck.Get()
        {
            if (cards.Any())
            {
                // Draws from index 0 and removes the card; null when empty.
                var card = cards.FirstOrDefault();
                if (card != null)
                {
                    cards.Remove(card);
                }

                return card;
            }
            else
            {
                Debug.LogWarning("Deck: no any cards at deck");
            }
            
            return null;
        }
    }
}
