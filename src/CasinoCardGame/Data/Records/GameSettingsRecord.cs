namespace CasinoCardGame.Data.Records
{
    using System;

    using UnityEngine;

    using ValviLix.UnityDatabase.Records;

    /// <summary>
    /// Record of the game settings table.
    /// </summary>
    [Serializable]
    public sealed class GameSettingsRecord : IRecord
    {
        /// <summary>
        /// Identifier of the record.
        /// </summary>
        [SerializeField]
        private int id;

        /// <summary>
        /// Gets identifier of the record.
        /// </summary>
        public int Id
        {
            get
            {
                return id;
            }
        }
    }
}
