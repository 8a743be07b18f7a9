namespace CasinoCardGame.Logic
{
    using CasinoCardGame.Data;

    using UnityEngine.UI;

    /// <summary>
    /// Extensions of the labels for localization.
    /// </summary>
    public static class TextExtensions
    {
        /// <summary>
        /// Sets the phrase the label shows; TextController.SetText then writes it.
        /// </summary>
        /// 
        /// <param name="text"> Label. </param>
        /// <param name="phraseId"> Phrase of the label. </param>
        public static void ChangePhraseId(this Text text, PhraseId phraseId)
        {
            var label = text.GetComponent<PhraseLabel>();
            if (label == null)
            {
                label = text.gameObject.AddComponent<PhraseLabel>();
            }

            label.PhraseId = phraseId;
        }
    }
}
