namespace CasinoCardGame.Logic
{
    using System;
    using System.Linq;

    using CasinoCardGame.Data;
    using CasinoCardGame.Data.Records;
    using CasinoCardGame.Data.Tables;
    using UnityEngine;
    using UnityEngine.UI;
    using ValviLix.UnityDatabase;

    /// <summary>
    /// Writes the phrases of the localization table into the labels in the chosen language.
    /// </summary>
    public sealed class TextController : MonoBehaviour
    {
        /// <summary>
        /// Key of the chosen language in the player prefs, so it holds in every scene.
        /// </summary>
        private const string LANGUAGE_KEY = "Language";

        /// <summary>
        /// Gets or sets the chosen language; English until another is chosen.
        /// </summary>
        public Language Language
        {
            get
            {
                Language language;
                if (Enum.TryParse(PlayerPrefs.GetString(LANGUAGE_KEY, string.Empty), out language) &&
                    language != Language.None)
                {
                    return language;
                }

                return Language.English;
            }

            set
            {
                PlayerPrefs.SetString(LANGUAGE_KEY, value.ToString());
            }
        }

        /// <summary>
        /// Writes the label's phrase in the chosen language; a label without a phrase keeps its
        /// text.
        /// </summary>
        /// 
        /// <param name="text"> Label. </param>
        public void SetText(Text text)
        {
            if (text == null)
            {
                return;
            }

            var record = FindRecord(text.GetComponent<PhraseLabel>());
            if (record != null)
            {
                text.text = Phrase(record);
            }
        }

        /// <summary>
        /// Writes the phrase into every label of the scene which shows it.
        /// </summary>
        /// 
        /// <param name="phraseId"> Phrase. </param>
        public void SetText(PhraseId phraseId)
        {
            foreach (var label in FindObjectsOfType<PhraseLabel>(true).Where(l => l.PhraseId == phraseId))
            {
                Relabel(label);
            }
        }

        /// <summary>
        /// Writes every label of the scene which shows a phrase in the chosen language.
        /// </summary>
        public void MainMenuFilling()
        {
            foreach (var label in FindObjectsOfType<PhraseLabel>(true))
            {
                Relabel(label);
            }
        }

        /// <summary>
        /// Writes the label's phrase in the chosen language. A label a viewer has extended (such
        /// as the points) keeps its extension: the phrase found in it is swapped in place.
        /// </summary>
        private void Relabel(PhraseLabel label)
        {
            var text = label.GetComponent<Text>();
            var record = FindRecord(label);
            if (text == null || record == null)
            {
                return;
            }

            var shown = new[] { record.InEnglish, record.InSpanish }
                .Where(phrase => !string.IsNullOrEmpty(phrase) && text.text != null && text.text.Contains(phrase))
                .OrderByDescending(phrase => phrase.Length)
                .FirstOrDefault();
            text.text = shown != null ? text.text.Replace(shown, Phrase(record)) : Phrase(record);
        }

        /// <summary>
        /// Finds the record of the label's phrase; null when the label has no phrase.
        /// </summary>
        private LocalizationRecord FindRecord(PhraseLabel label)
        {
            if (label == null || label.PhraseId == PhraseId.None)
            {
                return null;
            }

            var table = UDB.RuntimeInstance.GetTableDirectly<LocalizationTable>();
            var record = table != null ? table.Records.FirstOrDefault(r => r.PhraseId == label.PhraseId) : null;
            if (record == null)
            {
                Debug.LogWarning(string.Format("TextController: no text for the phrase {0}.", label.PhraseId));
            }

            return record;
        }

        /// <summary>
        /// Gives the record's text in the chosen language.
        /// </summary>
        private string Phrase(LocalizationRecord record)
        {
            return Language == Language.Spanish ? record.InSpanish : record.InEnglish;
        }
    }
}
