using System;
using System.Collections;
using UnityEngine;
using UnityLibrary.Additions;


namespace UnityLibrary.Loaders
{
    /// <summary>
    /// Loads a URL with WWW on a coroutine of its own GameObject.
    /// </summary>
    public sealed class MonoLoader : MonoBehaviour, ILoader
    {
        /// <summary>
        /// Raised from OnDestroy, so its holder can drop the loader.
        /// </summary>
        public event Action<MonoLoader> Destroyed;

        private bool loading;

        /// <summary>
        /// True while no load is running.
        /// </summary>
        public bool ReadyToLoad
        {
            get
            {
                return !loading;
            }
        }

        public void Load(string url, Action<LoaderData> onSuccess, Action<string> onErorr = null)
        {
            StartCoroutine(LoadRoutine(url, onSuccess, onErorr));
        }

        private IEnumerator LoadRoutine(string url, Action<LoaderData> onSuccess, Action<string> onErorr)
        {
            loading = true;
            var www = new WWW(url);
            yield return www;
            loading = false;
            if (string.IsNullOrEmpty(www.error))
            {
                onSuccess.SendEvent(new LoaderData(url, www.text, www.bytes));
            }
            else
            {
                onErorr.SendEvent(www.error);
            }
        }

        private void OnDestroy()
        {
            Destroyed.SendEvent(this);
        }
    }
}
