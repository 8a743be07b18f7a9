// Stand-in for Unity's UnityEngine.Events (UnityAction, UnityEvent), written for this project's scripts.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    /// <summary>
    /// Listeners bound to an event (a button's onClick); Instantiate retargets those bound to
    /// methods of objects inside the copied hierarchy.
    /// </summary>
    [Serializable]
    public class UnityEvent
    {
        internal readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) => calls.Add(call);

        public void Invoke()
        {
            foreach (UnityAction call in calls.ToArray())
            {
                call();
            }
        }
    }
}
