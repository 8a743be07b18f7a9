/*
 * Shows a looping fill animation from Awake until the server platform first reports a lobby entry.
 * Hide also removes that subscription, so the window hides itself on the first lobby entry only.
 * OnDestroy runs Hide again.
 */
using System.Collections;
using CasinoCardGame.Logic.Server;
using UnityEngine;
using UnityEngine.UI;
using UnityLibrary;
using UnityLibrary.Additions;

namespace CasinoCardGame.View.Gui.Windows
{
    public sealed class LoadingWindow : MonoBehaviour
    {
        [SerializeField]
        private Image progress;

        [SerializeField]
        private GameObject objectsToHide;
        private const float DELAY = 0.3f;

        private Coroutine progressRoutine;

        private void Awake()
        {
            Show();
            Singletone<ServerPlatform>.Instance.OnLobbyEnter += Hide;
        }

        private void OnDestroy()
        {
            Hide();
        }

        public void Show()
        {
            GameObjectHelper.SetActive(objectsToHide, true);
            if (progress != null)
            {
                // Stops any running loop first, so repeated Show calls never drive the fill from
                // two coroutines at once.
                if (progressRoutine != null)
                {
                    StopCoroutine(progressRoutine);
                }
                progressRoutine = StartCoroutine(ShowProgress());
            }
        }

        public void Hide()
        {
            Singletone<ServerPlatform>.Instance.OnLobbyEnter -= Hide;
            if (progressRoutine != null)
            {
                StopCoroutine(progressRoutine);
                progressRoutine = null;
            }
            GameObjectHelper.SetActive(objectsToHide, false);
        }

        private IEnumerator ShowProgress()
        {
            while (true)
            {
                // Each step adds 0.085 every 0.1 seconds. Starting from 0, eleven steps give 0.935
                // and the twelfth reaches 1, so the fill resets to 0 and pauses for DELAY seconds.
                if (progress.fillAmount >= 1.0f)
                {
                    progress.fillAmount = 0.0f;
                    yield return new WaitForSeconds(DELAY);
                }
                progress.fillAmount += 0.085f;

                yield return new WaitForSeconds(0.1f);
            }
        }
    }
}
