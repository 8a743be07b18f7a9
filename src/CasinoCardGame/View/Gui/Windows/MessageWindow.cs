/*
 * Shows a localized message from a phrase id, either until it is hidden or for three seconds. Each
 * Show cancels a pending close. The button is made interactable for self-closing messages and is
 * disabled whenever the window hides.
 */
using CasinoCardGame.Data;
using CasinoCardGame.Logic;
using UnityEngine;
using UnityEngine.UI;
using UnityLibrary.Extensions;
using UnityLibrary.View;

namespace CasinoCardGame.View.Gui.Windows
{
    public sealed class MessageWindow : BaseTargetViewer<MessageWindow.MessageWindowData>
    {
        [SerializeField]
        private Text messageText;

        [SerializeField]
        private Button button;

        protected override void Awake()
        {
            base.Awake();
            // Reports a missing messageText at error level, since Show writes to it.
            this.Check("messageText", messageText != null, LogType.Error);
        }

        public override void Show(MessageWindowData target)
        {
            // A new message drops the pending close of the one before.
            StopAllCoroutines();
            base.Show(target);

            // A null target shows no text and starts no timer.
            if (Target == null)
            {
                return;
            }

            var textController = FindObjectOfType<TextController>();
            // Without a TextController the phrase cannot be localized, so the window shows its
            // previous text; a self-closing message still closes.
            if (textController != null)
            {
                messageText.ChangePhraseId(Target.Message);
                textController.SetText(messageText);
            }

            // Messages with Hide false, such as the loading and waiting messages, get no timer and
            // stay up until Hide is called.
            if (Target.Hide)
            {
                MonoBehaviourExtensions.DelayedCall(this, 3.0f, Hide);
                button.interactable = true;
            }
            
        }

        public override void Hide()
        {
            button.interactable = false;
            base.Hide();
        }

        /// <summary>
        /// Display request: Message is the phrase to show, and Hide asks for the three-second
        /// close.
        /// </summary>
        public sealed class MessageWindowData
        {
            public readonly PhraseId Message;
            public readonly bool Hide;
            public readonly string message = string.Empty;

            public MessageWindowData(PhraseId message, bool hide)
            {
                Message = message;
                Hide = hide;
            }
        }
    }
}
