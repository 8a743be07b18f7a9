// Stand-in for Unity's GameObject, written for this project's scripts.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>A named node of the scene holding components; its first component is its transform.</summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        private bool active = true;

        /// <summary>Root of a prefab (out of the scene).</summary>
        internal bool prefab;

        /// <summary>Kept across LoadLevel (DontDestroyOnLoad).</summary>
        internal bool keep;

        /// <summary>Whether its behaviours last saw it active in the scene.</summary>
        internal bool live;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false)
        {
            live = Live;
        }

        internal GameObject(string name, bool prefab)
        {
            this.name = name;
            this.prefab = prefab;
            Attach(new RectTransform());
            Engine.objects.Add(this);
        }

        public Transform transform => (Transform)components[0];

        public GameObject gameObject => this;

        public bool activeSelf => active;

        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        internal bool Live => !destroyed && activeInHierarchy && !transform.root.gameObject.prefab;

        public void SetActive(bool value)
        {
            if (active != value)
            {
                active = value;
                Refresh();
            }
        }

        internal void SetActiveSilently(bool value) => active = value;

        /// <summary>Runs Awake/OnEnable or OnDisable on this subtree where being active in the scene changed.</summary>
        internal void Refresh()
        {
            bool now = Live;
            if (now != live)
            {
                live = now;
                foreach (MonoBehaviour mb in components.OfType<MonoBehaviour>().ToArray())
                {
                    if (!now)
                    {
                        mb.Deactivate();
                    }
                    else if (live)
                    {
                        mb.Activate();
                    }
                }
            }
            foreach (Transform child in transform.children.ToArray())
            {
                child.gameObject.Refresh();
            }
        }

        internal Component Attach(Component c)
        {
            c.go = this;
            components.Add(c);
            return c;
        }

        /// <summary>
        /// Adds a fresh component; on an object active in the scene a behaviour gets Awake and OnEnable at once.
        /// A transform type gives the existing transform.
        /// </summary>
        public T AddComponent<T>() where T : Component
        {
            var c = transform as T ?? (T)Attach((Component)Activator.CreateInstance(typeof(T), true));
            if (live && c is MonoBehaviour mb)
            {
                mb.Activate();
            }
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
            Tree().Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();

        /// <summary>This object and its descendants, depth first.</summary>
        internal IEnumerable<GameObject> Tree() => new[] { this }.Concat(transform.children.SelectMany(c => c.gameObject.Tree()));

        /// <summary>The first active in-scene object of that name.</summary>
        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(g => g.live && g.name == name);
    }
}
