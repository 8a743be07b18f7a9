/*
 * Shows a two-button prompt. ChoiceData carries phrase ids for the message and both buttons, plus
 * the two callbacks. Show localizes the three texts through the scene's TextController. Each
 * button sends its callback through EventSender and then hides the window.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using CasinoCardGame.Data;
using CasinoCardGame.Logic;
using UnityLibrary.Additions;
using UnityLibrary.View;

namespace CasinoCardGame.View.Gui.Windows
{
    public sealed class ChoiceWindow : BaseTargetViewer<ChoiceWindow.ChoiceData>
    {
        [SerializeField] Text message;
        [SerializeField] Text OKText;
        [SerializeField] Text cancelText;

        /// <summary>
        /// The button ids start as YesPleaseButton and NoThanksButton. The only constructor
        /// overwrites them and both callbacks with the values passed in.
        /// </summary>
        public sealed class ChoiceData
        {
            public PhraseId PhraseId;
            public PhraseId OKButtonId = PhraseId.YesPleaseButton;
            public PhraseId CancelButtonId = PhraseId.NoThanksButton;            
            public  Action OnOK = delegate { };
            public  Action OnCancel = delegate { };


            public ChoiceData(PhraseId phraseId, PhraseId OKButtonId, PhraseId cancelButtonId, Action onOK, Action onCancel)
            {
                PhraseId = phraseId;
                this.OKButtonId = OKButtonId;
                CancelButtonId = cancelButtonId;
                OnOK = onOK;
                OnCancel = onCancel;
            }
        }
        public override void Show(ChoiceData target)
        {
            base.Show(target);

            if (Target == null)
                return;

            TextController controller = FindObjectOfType<TextController>();
            // Without a TextController the window still shows, but its texts keep their previous
            // content.
            if (controller == null)
                return;

            // The phrase id is set before SetText so the controller looks up that phrase for the
            // label.
            message.ChangePhraseId(Target.PhraseId);
            controller.SetText(message);

            OKText.ChangePhraseId(Target.OKButtonId);
            controller.SetText(OKText);

            cancelText.ChangePhraseId(Target.CancelButtonId);
            controller.SetText(cancelText);
        }

        public void OnOKButtonClicked()
        {
            // The callback is sent before Hide, while Target is still set.
            if (Target != null)
                EventSender.SendEvent(Target.OnOK);

            Hide();
        }

        public void OnCancelButtonClicked()
        {
            if (Target != null)
                EventSender.SendEvent(Target.OnCancel);

            Hide();
        }
    }
}
