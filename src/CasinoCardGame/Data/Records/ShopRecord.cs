namespace CasinoCardGame.Data.Records
{
    using System;

    using UnityEngine;

    using ValviLix.UnityDatabase.Records;

    /// <summary>
    /// Record of one shop pack: the coins it gives, its image and its price.
    /// </summary>
    [Serializable]
    public sealed class ShopRecord : IRecord
    {
        /// <summary>
        /// Identifier of the pack.
        /// </summary>
        [SerializeField]
        private int id;

        /// <summary>
        /// Coins the pack gives.
        /// </summary>
        [SerializeField]
        private int points;

        /// <summary>
        /// Image of the coins.
        /// </summary>
        [SerializeField]
        private Sprite coinSprite;

        /// <summary>
        /// Price of the pack.
        /// </summary>
        [SerializeField]
        private float price;

        /// <summary>
        /// Gets identifier of the pack.
        /// </summary>
        public int Id
        {
            get
            {
                return id;
            }
        }

        /// <summary>
        /// Gets coins the pack gives.
        /// </summary>
        public int Points
        {
            get
            {
                return points;
            }
        }

        /// <summary>
        /// Gets image of the coins.
        /// </summary>
        public Sprite CoinSprite
        {
            get
            {
                return coinSprite;
            }
        }

        /// <summary>
        /// Gets price of the pack.
        /// </summary>
        public float Price
        {
            get
            {
                return price;
            }
        }
    }
}
