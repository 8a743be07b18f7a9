/*
 * Runs the chat panel. Incoming messages become clones of a template line placed under the scroll
 * content, and long messages are cut into fixed-width pieces. SendMessage raises NewMessage with
 * the input text and clears the field. OpenChat and CloseChat slide the panel vertically between
 * two y positions with a coroutine and toggle the open button.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System;
using UnityLibrary.View;

namespace CasinoCardGame.View.Gui.Windows
{
    public sealed class ChatWindow : BaseViewer
    {
        /// <summary>
        /// This is the number of characters per chat line. A message is split when the name length
        /// plus the message length exceeds it.
        /// </summary>
        private const int MAX_IN_LINE = 28;
        /// <summary>
        /// These are the panel's local y positions when shown and when hidden.
        /// </summary>
        private const float END_POSITION = -503f;
        private const float START_POSITION = -989f;
        /// <summary>
        /// This caps the move per second passed to Vector3.MoveTowards.
        /// </summary>
        private const float MOVING_SPEED = 1000f;

        [SerializeField] Text chatMessage;
        [SerializeField] InputField inputField;
        [SerializeField] RectTransform content;
        [SerializeField] Text chatLine;
        [SerializeField] InputField input;
        [SerializeField] Transform movableObject;
        [SerializeField] Button openButton;

        /// <summary>
        /// The empty delegate lets Invoke run with no subscribers.
        /// </summary>
        public event Action<string> NewMessage = delegate { };

        public void OnMessageGet(string message, string userName)
        {
            if (chatMessage == null) return;

            // The test counts only the name and message, but the split text also includes ": ".
            // For example, name "Ann" plus a 30-character message gives 33 > 28, and the
            // 35-character full text becomes a 28-character line and a 7-character line.
            if (message.Count() + userName.Count() > MAX_IN_LINE)
            {
                string fullMessage = userName + ": " + message;
                string currentLine = string.Empty;
                for (int i = 0; i < fullMessage.Count(); i++)
                {
                    currentLine = currentLine + fullMessage[i];
                    // currentLine is reset after each emitted line, so its length reaches a
                    // multiple of MAX_IN_LINE exactly when it holds 28 characters.
                    if (currentLine.Count() % MAX_IN_LINE == 0)
                    {
                        // After reparenting, the template's local scale is copied so the clone
                        // matches the template's size.
                        Text curLine = Instantiate(chatLine.gameObject).GetComponent<Text>();
                        curLine.text = currentLine;
                        curLine.gameObject.SetActive(true);
                        curLine.rectTransform.parent = content;
                        curLine.transform.localScale = chatLine.transform.localScale;
                        currentLine = string.Empty;
                    }
                    else if (i == fullMessage.Count() -1 && !string.IsNullOrEmpty(fullMessage))
                    {
                        Text curLine = Instantiate(chatLine.gameObject).GetComponent<Text>();
                        curLine.text = currentLine;
                        curLine.gameObject.SetActive(true);
                        curLine.rectTransform.parent = content;
                        curLine.transform.localScale = chatLine.transform.localScale;
                        break;
                    }
                }
            }
            else
            {
                Text curLine = Instantiate(chatLine.gameObject).GetComponent<Text>();
                curLine.text = userName + ": " + message;
                curLine.gameObject.SetActive(true);
                curLine.rectTransform.parent = content;
                curLine.transform.localScale = chatLine.transform.localScale;
            }
        }

        public void SendMessage()
        {
            // Empty input is ignored and no event is raised.
            if (inputField != null && inputField.text != string.Empty)
            {
                string message = inputField.text;
                NewMessage.Invoke(message);
                inputField.text = string.Empty;
            }
        }

        public void OpenChat()
        {
            // Stopping any running slide keeps two Move coroutines from driving the panel at once.
            StopAllCoroutines();

            // This flips the open button's visibility on every open and every close.
            if (openButton != null)
                openButton.gameObject.SetActive(!openButton.isActiveAndEnabled);

            StartCoroutine(Move(true));
        }

        public void CloseChat()
        {
            StopAllCoroutines();

            if (openButton != null)
                openButton.gameObject.SetActive(!openButton.isActiveAndEnabled);

            StartCoroutine(Move(false));
        }

        private IEnumerator Move(bool show)
        {
            // current is a target y that rises 10 units per frame, or 1 unit once within 20 of the
            // end. MoveTowards then limits the real step to MOVING_SPEED times the frame time.
            // Starting from -989, the target goes -979, -969, and so on.
            float current = movableObject.localPosition.y;
            if (show)
            {
                // The loop runs until the panel passes END_POSITION, so it stops slightly beyond
                // it, e.g. at -502.
                while (movableObject.localPosition.y <= END_POSITION)
                {
                    if (END_POSITION - current < 20f)
                        current++;
                    else
                        current += 10f;

                    movableObject.localPosition = Vector3.MoveTowards(movableObject.localPosition, new Vector3(movableObject.localPosition.x, current, movableObject.localPosition.z), Time.deltaTime * MOVING_SPEED);
                    yield return null;
                }
            }
            else
            {
                // Closing mirrors opening downward and stops once the panel drops below
                // START_POSITION.
                while (movableObject.localPosition.y >= START_POSITION)
                {
                    if (current - START_POSITION < 20f)
                        current--;
                    else
                        current -= 10f;
                    movableObject.localPosition = Vector3.MoveTowards(movableObject.localPosition, new Vector3(movableObject.localPosition.x, current, movableObject.localPosition.z), Time.deltaTime * MOVING_SPEED);
                    yield return null;
                }
            }
        }
    }
}
