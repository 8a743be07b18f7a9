/*
 * Lets the player pick a nickname. The placeholder shows the stored name, and ChooseName raises
 * NicknameCreated with the typed text or a fallback.
 */
using CasinoCardGame.Logic;
using CasinoCardGame.Logic.Server;
using UnityEngine;
using UnityEngine.UI;
using UnityLibrary.Additions;
using UnityLibrary.View;

namespace CasinoCardGame.View.Gui.Windows
{
    public sealed class LoginWindow : BaseViewer
    {
        [SerializeField]
        private InputField nameInput;

        [SerializeField]
        private Text placeholder;

        private string userName = string.Empty;
        /// <summary>
        /// Starts with an empty handler, so raising the event with no subscribers does not throw.
        /// </summary>
        public event System.Action<string> NicknameCreated = delegate { };

        public override void Show()
        {
            base.Show();
            string prevName = PlayerPrefs.GetString(ServerPlatform.FACEBOOK_NAME_KEY, PlayerPrefs.GetString(LoginController.NICK_KEY, "Guest"));
            GUIHelper.SetText(placeholder, prevName);
        }

        public void ChooseName()
        {
            // Nothing is raised when no input field is assigned.
            if (nameInput != null)
            {
                // An empty field falls back to the same chain the placeholder shows: Facebook
                // name, then nick, then "Guest".
                if (nameInput.text == string.Empty)
                {
                    userName = PlayerPrefs.GetString(ServerPlatform.FACEBOOK_NAME_KEY, PlayerPrefs.GetString(LoginController.NICK_KEY, "Guest"));
                }
                else
                {
                    userName = nameInput.text;
                }
                NicknameCreated(userName);
            }
        }
    }
}
