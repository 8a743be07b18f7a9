using System;
using System.Collections;
using UnityEngine;


namespace UnityLibrary.Extensions
{
    public static class MonoBehaviourExtensions
    {
        /// <summary>
        /// Logs, at the given level, that the named check of the behaviour failed; does nothing
        /// when the condition holds.
        /// </summary>
        public static void Check(this MonoBehaviour behaviour, string name, bool condition, LogType logType = LogType.Warning)
        {
            if (condition)
            {
                return;
            }
            var message = string.Format("{0}: check '{1}' failed", behaviour.name, name);
            switch (logType)
            {
                case LogType.Log:
                    Debug.Log(message);
                    break;
                case LogType.Warning:
                    Debug.LogWarning(message);
                    break;
                default:
                    Debug.LogError(message);
                    break;
            }
        }

        /// <summary>
        /// Calls the action after the given seconds, on a coroutine of the behaviour (so it is
        /// dropped if the behaviour goes away first).
        /// </summary>
        public static void DelayedCall(this MonoBehaviour behaviour, float seconds, Action action)
        {
            behaviour.StartCoroutine(CallAfter(seconds, action));
        }

        private static IEnumerator CallAfter(float seconds, Action action)
        {
            yield return new WaitForSeconds(seconds);
            action();
        }
    }
}
