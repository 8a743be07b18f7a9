/*
 * Loads a url and reports LoaderData or an error string. The error callback is optional, and
 * ReadyToLoad reports availability.
 */
using System;


namespace UnityLibrary.Loaders
{
    public interface ILoader
    {
        bool ReadyToLoad { get; }

        void Load(string url, Action<LoaderData> onSuccess, Action<string> onErorr = null);
    }
}
