namespace CasinoCardGame.Logic
{
    using CasinoCardGame.Data;

    using UnityEngine;

    /// <summary>
    /// Marks the label on its game object with the phrase it shows, so TextController can write
    /// that phrase in the current language.
    /// </summary>
    public sealed class PhraseLabel : MonoBehaviour
    {
        /// <summary>
        /// Phrase of the label; serialized, so a copied label keeps it.
        /// </summary>
        [SerializeField]
        private PhraseId phraseId;

        /// <summary>
        /// Gets or sets phrase of the label.
        /// </summary>
        public PhraseId PhraseId
        {
            get
            {
                return phraseId;
            }

            set
            {
                phraseId = value;
            }
        }
    }
}
