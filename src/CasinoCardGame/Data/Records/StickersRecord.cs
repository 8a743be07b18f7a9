namespace CasinoCardGame.Data.Records
{
    using System;

    using UnityEngine;

    using ValviLix.UnityDatabase.Records;

    /// <summary>
    /// Record of one sticker: its image and its price in points.
    /// </summary>
    [Serializable]
    public sealed class StickersRecord : IRecord
    {
        /// <summary>
        /// Identifier of the sticker.
        /// </summary>
        [SerializeField]
        private int id;

        /// <summary>
        /// Image of the sticker.
        /// </summary>
        [SerializeField]
        private Sprite sprite;

        /// <summary>
        /// Price of the sticker in points.
        /// </summary>
        [SerializeField]
        private int price;

        /// <summary>
        /// Gets identifier of the sticker.
        /// </summary>
        public int Id
        {
            get
            {
                return id;
            }
        }

        /// <summary>
        /// Gets image of the sticker.
        /// </summary>
        public Sprite Sprite
        {
            get
            {
                return sprite;
            }
        }

        /// <summary>
        /// Gets price of the sticker in points.
        /// </summary>
        public int Price
        {
            get
            {
                return price;
            }
        }
    }
}
