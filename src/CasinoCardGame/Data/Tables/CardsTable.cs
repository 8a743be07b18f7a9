namespace CasinoCardGame.Data.Tables
{
    using CasinoCardGame.Data.Records;

 using UnityEngine;

    using ValviLix.UnityDatabase.Tables;

/// <summary>
    /// Implements table with information about cards. 
    /// </summary>
    public sealed class CardsTable : BaseTable<CardsRecord>
    {
        /// <summary>
        /// Image of the shirt.
        /// </summary>
        [SerializeField]
        private Sprite shirtImage;

        /// <summary>
        /// Gets <see cref="shirtImage"/> data.
        /// </summary>
        /// 
        /// <value> <see cref="shirtImage"/> data. </value>
        public Sprite ShirtImage
        {
            // Read-only access to the card back sprite, which is assigned in the inspector.
            get 
            {
                return shirtImage;
            }
        }
    }
}
