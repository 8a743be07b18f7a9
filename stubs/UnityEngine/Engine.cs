// Stand-in for Unity's player loop and scene manager: the control surface the host and tests drive, written for this project.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Runs the scene frame by frame on a virtual clock and loads the scenes registered in code.</summary>
    public static class Engine
    {
        /// <summary>Virtual seconds per frame (Time.deltaTime).</summary>
        public const float FrameTime = 0.05f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly List<Object> doomed = new List<Object>();
        /// <summary>Keys pressed and GUI labels clicked for this frame.</summary>
        internal static HashSet<object> pressed = new HashSet<object>();
        internal static int frame;
        internal static double now;
        internal static int loadedLevel = -1;
        private static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        private static readonly List<Action> posted = new List<Action>();
        private static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        private static HashSet<object> nextPressed = new HashSet<object>();
        private static int pendingLevel = -1;
        private static bool quitDone;

        public static bool QuitRequested { get; internal set; }

        public static string PrefsPath { get; set; } = Path.Combine(Environment.CurrentDirectory, "PlayerPrefs.json");

        public static string ResourcesPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>Live in-scene objects (active or not, prefabs excluded), in creation order.</summary>
        public static IEnumerable<GameObject> SceneObjects => objects.Where(g => !g.transform.root.gameObject.prefab).ToArray();

        /// <summary>
        /// A fresh launch: every object and prefab dropped without callbacks, scenes forgotten, posted
        /// calls, keys and Quit cleared, time 0, PlayerPrefs reloaded from its file.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject g in objects)
            {
                g.destroyed = true;
                g.components.ForEach(c => c.destroyed = true);
            }
            objects.Clear();
            routines.Clear();
            doomed.Clear();
            scenes.Clear();
            posted.Clear();
            pressed.Clear();
            nextPressed.Clear();
            QuitRequested = false;
            quitDone = false;
            frame = 0;
            now = 0;
            pendingLevel = -1;
            loadedLevel = -1;
            Application.runInBackground = false;
            PlayerPrefs.Reload();
            Resources.cache.Clear();
        }

        /// <summary>Build index = order of registration.</summary>
        public static void RegisterScene(string name, Action build) => scenes.Add(new KeyValuePair<string, Action>(name, build));

        internal static void LoadLevel(int index, string name)
        {
            if (index < 0 || index >= scenes.Count)
            {
                Debug.LogError(string.Format("Level '{0}' ({1}) couldn't be loaded because it has not been added to the build settings.", name, index));
                return;
            }
            pendingLevel = index;
        }

        internal static void LoadLevel(string name) => LoadLevel(scenes.FindIndex(s => s.Key == name), name);

        /// <summary>
        /// One frame: posted calls, Start, Update, coroutines, OnGUI, then end-of-frame Destroy, Quit and LoadLevel.
        /// </summary>
        public static void Frame()
        {
            frame++;
            // Time advances by exactly FrameTime per frame, so frame 20 is exactly one virtual
            // second; Unity's deltaTime follows real time and varies from frame to frame.
            now = frame * (double)FrameTime;
            pressed = nextPressed;
            nextPressed = new HashSet<object>();
            Action[] calls = posted.ToArray();
            posted.Clear();
            foreach (Action call in calls)
            {
                Try(call);
            }
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (!mb.started && mb.enabled && mb.go.live)
                {
                    mb.started = true;
                    Call(mb, "Start");
                }
            }
            Each("Update");
            foreach (Coroutine c in routines.ToArray())
            {
                if (!c.done && c.Ready)
                {
                    c.Step();
                }
            }
            // OnGUI runs once per frame here. Unity calls it at least twice per frame, a layout
            // pass and then a repaint or input event, so code that counts OnGUI calls or relies on
            // event types behaves differently.
            Each("OnGUI");
            EndOfFrame();
            pressed.Clear();
        }

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                Frame();
            }
        }

        public static void RunFor(float seconds)
        {
            double end = now + seconds - 1e-6;
            while (now < end)
            {
                Frame();
            }
        }

        /// <summary>Frames until condition is true (checked before each frame and after the last).</summary>
        public static bool RunUntil(Func<bool> condition, float maxSeconds = 60f)
        {
            double end = now + maxSeconds - 1e-6;
            while (!condition())
            {
                if (now >= end)
                {
                    return false;
                }
                Frame();
            }
            return true;
        }

        /// <summary>Runs action at the start of the next frame.</summary>
        public static void Post(Action action) => posted.Add(action);

        public static void PressKey(KeyCode key) => nextPressed.Add(key);

        public static void ClickGui(string label) => nextPressed.Add(label);

        /// <summary>An active GameObject kept out of the scene (no lifecycle, not found) to Instantiate from.</summary>
        public static GameObject CreatePrefab(string name) => new GameObject(name, true);

        private static MonoBehaviour[] Behaviours() => objects.Where(g => g.live).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray();

        private static void Each(string message)
        {
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (mb.started && mb.enabled && mb.go.live)
                {
                    Call(mb, message);
                }
            }
        }

        private static void EndOfFrame()
        {
            while (doomed.Count > 0)
            {
                Object[] list = doomed.ToArray();
                doomed.Clear();
                foreach (Object o in list)
                {
                    DestroyNow(o);
                }
            }
            if (QuitRequested && !quitDone)
            {
                quitDone = true;
                foreach (MonoBehaviour mb in Behaviours())
                {
                    Call(mb, "OnApplicationQuit");
                }
                DestroyScene(true);
                return;
            }
            if (pendingLevel >= 0)
            {
                int level = pendingLevel;
                pendingLevel = -1;
                DestroyScene(false);
                loadedLevel = level;
                scenes[level].Value();
            }
        }

        private static void DestroyScene(bool all)
        {
            foreach (GameObject g in SceneObjects)
            {
                if (g.transform.parent == null && (all || !g.keep))
                {
                    DestroyNow(g);
                }
            }
        }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed)
            {
                return;
            }
            // A Transform passed to Destroy is skipped silently. Unity refuses it and logs an
            // error.
            if (o is GameObject g)
            {
                GameObject[] tree = g.Tree().ToArray();
                foreach (GameObject x in tree)
                {
                    x.components.OfType<MonoBehaviour>().ToList().ForEach(mb => mb.Kill());
                }
                foreach (GameObject x in tree)
                {
                    x.destroyed = true;
                    x.live = false;
                    x.components.ForEach(c => c.destroyed = true);
                    objects.Remove(x);
                }
                g.transform.parentT?.children.Remove(g.transform);
                g.transform.parentT = null;
            }
            else if (!(o is Transform))
            {
                (o as MonoBehaviour)?.Kill();
                (o as Component)?.go.components.Remove((Component)o);
                o.destroyed = true;
            }
        }

        /// <summary>
        /// Calls the parameterless instance method of that name (private too, declared in the
        /// script's classes); exceptions are logged.
        /// </summary>
        internal static void Call(object target, string name)
        {
            string key = target.GetType().FullName + ":" + name;
            MethodInfo m;
            if (!methods.TryGetValue(key, out m))
            {
                for (Type t = target.GetType(); m == null && t != null && t.Assembly != typeof(Engine).Assembly; t = t.BaseType)
                {
                    m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                methods[key] = m;
            }
            if (m != null)
            {
                Try(() => m.Invoke(target, null));
            }
        }

        private static void Try(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e is TargetInvocationException ? e.InnerException : e);
            }
        }
    }
}
