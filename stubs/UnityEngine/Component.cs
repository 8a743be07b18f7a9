// Stand-in for Unity's Component, Behaviour and MonoBehaviour, written for this project's scripts.
using System.Collections;
using System.Linq;

namespace UnityEngine
{
    /// <summary>A part of a GameObject.</summary>
    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject => go;

        public Transform transform => go.transform;

        public override string name
        {
            get { return go.name; }
            set { go.name = value; }
        }

        public T GetComponent<T>() => go.GetComponent<T>();

        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
    }

    /// <summary>A component that can be enabled and disabled.</summary>
    public class Behaviour : Component
    {
        [SerializeField] private bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                m_Enabled = value;
                if (go != null && go.live && this is MonoBehaviour mb)
                {
                    if (value)
                    {
                        mb.Activate();
                    }
                    else
                    {
                        mb.Disable();
                    }
                }
            }
        }

        public bool isActiveAndEnabled => m_Enabled && go.activeInHierarchy;
    }

    /// <summary>
    /// A script: the engine calls its Awake, OnEnable, Start, Update, OnGUI, OnDisable, OnDestroy and
    /// OnApplicationQuit (found by reflection, private too) and runs its coroutines.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;
        internal bool onEnableCalled;

        internal void Activate()
        {
            if (!awoken)
            {
                awoken = true;
                Engine.Call(this, "Awake");
            }
            if (enabled && !onEnableCalled && go.live)
            {
                onEnableCalled = true;
                Engine.Call(this, "OnEnable");
            }
        }

        internal void Disable()
        {
            if (onEnableCalled)
            {
                onEnableCalled = false;
                Engine.Call(this, "OnDisable");
            }
        }

        /// <summary>Its object left the active scene: OnDisable, and its coroutines end.</summary>
        internal void Deactivate()
        {
            Disable();
            StopAllCoroutines();
        }

        internal void Kill()
        {
            Deactivate();
            if (awoken)
            {
                Engine.Call(this, "OnDestroy");
            }
        }

        /// <summary>Runs routine at once up to its first yield, then on later frames as its yields say.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!go.live)
            {
                Debug.LogError(string.Format("Coroutine couldn't be started because the the game object '{0}' is inactive!", name));
                return null;
            }
            var c = new Coroutine(this, routine);
            Engine.routines.Add(c);
            c.Step();
            return c;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                routine.Stop();
            }
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in Engine.routines.Where(c => c.owner == this).ToArray())
            {
                c.Stop();
            }
        }
    }
}
