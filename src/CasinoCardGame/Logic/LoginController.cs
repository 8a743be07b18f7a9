/*
 * Asks the player for a nickname through the login window, then stores it in PlayerPrefs under
 * NICK_KEY, sends it to the GameLobby and hides the window. LobbyController reads NICK_KEY back
 * when it names the player in a new game.
 */
using CasinoCardGame.View.Gui.Windows;
using UnityEngine;
using UnityLibrary.Additions;

namespace CasinoCardGame.Logic
{
    public sealed class LoginController : MonoBehaviour
    {
        public static readonly string NICK_KEY = "nicknameKey";
        [SerializeField] private LoginWindow loginWindow;

        private System.Action<string> onNicknameCreated;

        /// <summary>
        /// Each call replaces the NicknameCreated handler of the call before, so a chosen name is
        /// saved and sent once.
        /// </summary>
        public void ChangeNickname()
        {
            var lobby = UnityLibrary.Services.Container.Get<GameLobby>();

            // Shows nothing when there is no lobby to send the name to or no window to ask with.
            if (lobby == null || loginWindow == null)
            {
                return;
            }

            // On the first call the field is still null, and removing it changes nothing.
            loginWindow.NicknameCreated -= onNicknameCreated;
            onNicknameCreated = name =>
                {
                    PlayerPrefs.SetString(NICK_KEY, name);
                    lobby.SendNickname(name);
                    loginWindow.Hide();
                };
            loginWindow.NicknameCreated += onNicknameCreated;
            loginWindow.Show();
        }
    }
}
