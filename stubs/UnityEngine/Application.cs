// Stand-in for Unity's Application and Time, written for this project's scripts.
namespace UnityEngine
{
    /// <summary>Level loading (at the end of the frame, see Engine) and quitting.</summary>
    public static class Application
    {
        public static bool runInBackground { get; set; }

        /// <summary>Build index of the last loaded level (-1 before any).</summary>
        public static int loadedLevel => Engine.loadedLevel;

        public static void LoadLevel(string name) => Engine.LoadLevel(name);

        public static void LoadLevel(int index) => Engine.LoadLevel(index, null);

        /// <summary>Sets Engine.QuitRequested; OnApplicationQuit runs at the end of the frame.</summary>
        public static void Quit() => Engine.QuitRequested = true;
    }

    /// <summary>The virtual clock: each frame lasts Engine.FrameTime.</summary>
    public static class Time
    {
        public static float deltaTime => Engine.FrameTime;
    }
}
