/*
 * Shows the end-of-game result. GameOverWindowData carries the result, the winning team, a
 * win-condition phrase and a main-menu callback. Show localizes the button, reads the
 * win-condition and team-label phrases from the localization table in the controller's language,
 * and fills the victory or defeat template with them. The main-menu button sends the callback and
 * hides the window.
 */
using UnityEngine.UI;
using CasinoCardGame.Logic.Team;
using UnityLibrary.Additions;
using System;
using UnityEngine;
using CasinoCardGame.Logic;
using UnityLibrary.View;
using CasinoCardGame.Data;
using System.Linq;
using CasinoCardGame.Logic.GameModes;
using ValviLix.UnityDatabase;
using CasinoCardGame.Data.Tables;

namespace CasinoCardGame.View.Gui.Windows
{
    public sealed class GameOverWindow : BaseTargetViewer<GameOverWindow.GameOverWindowData>
    {
        [SerializeField] Text text;
        [SerializeField] Text mainMenuButtonText;

        public sealed class GameOverWindowData
        {
            /// <summary>
            /// victor is used for both the win message and the lose message.
            /// </summary>
            public readonly GameOverResults result;
            public readonly ITeam victor;
            public readonly PhraseId WinCondition;

            public readonly Action onMainMenu;

            public GameOverWindowData(GameOverResults result, ITeam victor, PhraseId winCondition, Action onMainMenu)
            {
                this.result = result;
                this.victor = victor;
                WinCondition = winCondition;
                this.onMainMenu = onMainMenu;
            }            
        }

        public override void Show(GameOverWindowData target)
        {
            base.Show(target);
            if (Target != null)
            {
                TextController controller = FindObjectOfType<TextController>();
                // Without a TextController, no text in the window is changed.
                if (controller == null)
                    return;

                if (mainMenuButtonText != null)
                {
                    controller.SetText(mainMenuButtonText);
                }

                // Both strings stay empty for any language other than English and Spanish.
                string winCondition = string.Empty;
                string team = string.Empty;

                if (controller.Language == Language.English)
                {
                    // The phrases are read straight from the LocalizationTable records by phrase
                    // id, not through the controller.
                    winCondition = UDB.RuntimeInstance.GetTableDirectly<LocalizationTable>().Records.FirstOrDefault(r => r.PhraseId == Target.WinCondition).InEnglish;
                    team = UDB.RuntimeInstance.GetTableDirectly<LocalizationTable>().Records.FirstOrDefault(r => r.PhraseId == PhraseId.TeamNameText).InEnglish;
                }
                else if (controller.Language == Language.Spanish)
                {
                    winCondition = UDB.RuntimeInstance.GetTableDirectly<LocalizationTable>().Records.FirstOrDefault(r => r.PhraseId == Target.WinCondition).InSpanish;
                    team = UDB.RuntimeInstance.GetTableDirectly<LocalizationTable>().Records.FirstOrDefault(r => r.PhraseId == PhraseId.TeamNameText).InSpanish;
                }

                if (Target.result == GameOverResults.Win)
                {
                    text.ChangePhraseId(PhraseId.VictoryMessage);
                    // SetText loads the localized template, then string.Format fills {0} with the
                    // win condition, {1} with the team label plus the victor's name, and {2} with
                    // the victor's pile score.
                    controller.SetText(text);

                    text.text = string.Format(text.text, winCondition, team + Target.victor.Name, Target.victor.Pile.Score);
                }
                else if (Target.result == GameOverResults.Lose)
                {
                    // The defeat message also names the victor and its score. Any result other
                    // than Win or Lose leaves the text unchanged.
                    text.ChangePhraseId(PhraseId.DefeatMessage);
                    controller.SetText(text);

                    text.text = string.Format(text.text, winCondition, team + Target.victor.Name, Target.victor.Pile.Score);
                }
            }
        }

        public void OnMainMenuButtonClicked()
        {
            // The callback is sent before Hide, while Target is still set.
            if (Target != null)
                EventSender.SendEvent(Target.onMainMenu);

            Hide();
        }
    }
}
