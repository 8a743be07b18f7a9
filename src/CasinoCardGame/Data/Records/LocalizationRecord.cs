namespace CasinoCardGame.Data.Records
{
    using System;

    using UnityEngine;

    using ValviLix.UnityDatabase.Records;

    /// <summary>
    /// Record of one phrase in every language of the game.
    /// </summary>
    [Serializable]
    public sealed class LocalizationRecord : IRecord
    {
        /// <summary>
        /// Identifier of the record.
        /// </summary>
        [SerializeField]
        private int id;

        /// <summary>
        /// Phrase the record holds.
        /// </summary>
        [SerializeField]
        private PhraseId phraseId;

        /// <summary>
        /// Text of the phrase in English.
        /// </summary>
        [SerializeField]
        private string inEnglish;

        /// <summary>
        /// Text of the phrase in Spanish.
        /// </summary>
        [SerializeField]
        private string inSpanish;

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

        /// <summary>
        /// Gets phrase the record holds.
        /// </summary>
        public PhraseId PhraseId
        {
            get
            {
                return phraseId;
            }
        }

        /// <summary>
        /// Gets text of the phrase in English.
        /// </summary>
        public string InEnglish
        {
            get
            {
                return inEnglish;
            }
        }

        /// <summary>
        /// Gets text of the phrase in Spanish.
        /// </summary>
        public string InSpanish
        {
            get
            {
                return inSpanish;
            }
        }
    }
}
