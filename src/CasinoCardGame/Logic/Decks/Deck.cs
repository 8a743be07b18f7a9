namespace CasinoCardGame.Logic.Decks
{
    using System.Collections.Generic;

 using UnityEngine;

    using System.Linq;
    using CasinoCardGame.Logic.Cards;
    using ValviLix.UnityDatabase;
    using CasinoCardGame.Data.Tables;
    using UnityLibrary.Extensions;

/// <summary>
    /// Implements logic of the deck with cards. 
    /// </summary>
    public sealed class Deck : IDeck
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
                // True once every card has been drawn with Get.
                return !cards.Any();
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Deck"/> class.
        /// </summary>
        public Deck()
        {
            // On a missing table the deck stays empty, and Get then returns null.
            var cardsTable = UDB.RuntimeInstance.GetTableDirectly<CardsTable>();
            if (cardsTable == null)
            {
                Debug.LogError("Deck: failed initialize deck due to invalid table");
                return;
            }

            var initCards = new List<ICard>();
            foreach (var record in cardsTable.Records)
            {
                initCards.Add(new Card(record));
            }

            // Shuffles by drawing random cards one at a time, so each record appears exactly once
            // in a random order.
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
                // The top of the deck is index 0; each draw removes that card so it cannot be
                // dealt twice.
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
            
            // Callers must handle null when the deck is empty.
            return null;
        }
    }
}
