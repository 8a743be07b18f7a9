namespace CasinoCardGame.Data.Records
{
    using System;

    using UnityEngine;

    using ValviLix.UnityDatabase.Records;

    /// <summary>
    /// Record of one card: its image, weight in play, rank and suit.
    /// </summary>
    [Serializable]
    public sealed class CardsRecord : IRecord
    {
        /// <summary>
        /// Identifier of the card.
        /// </summary>
        [SerializeField]
        private int id;

        /// <summary>
        /// Face image of the card.
        /// </summary>
        [SerializeField]
        private Sprite icon;

        /// <summary>
        /// Weight of the card in play: Ace 1 through King 13.
        /// </summary>
        [SerializeField]
        private int weight;

        /// <summary>
        /// Rank of the card.
        /// </summary>
        [SerializeField]
        private CardRank rank;

        /// <summary>
        /// Suit of the card.
        /// </summary>
        [SerializeField]
        private CardSuit suit;

        /// <summary>
        /// Gets identifier of the card.
        /// </summary>
        public int Id
        {
            get
            {
                return id;
            }
        }

        /// <summary>
        /// Gets face image of the card.
        /// </summary>
        public Sprite Icon
        {
            get
            {
                return icon;
            }
        }

        /// <summary>
        /// Gets weight of the card in play: Ace 1 through King 13.
        /// </summary>
        public int Weight
        {
            get
            {
                return weight;
            }
        }

        /// <summary>
        /// Gets rank of the card.
        /// </summary>
        public CardRank Rank
        {
            get
            {
                return rank;
            }
        }

        /// <summary>
        /// Gets suit of the card.
        /// </summary>
        public CardSuit Suit
        {
            get
            {
                return suit;
            }
        }
    }
}
