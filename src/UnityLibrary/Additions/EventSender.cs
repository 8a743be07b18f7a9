/*
 * Null-checked invocation of Action delegates with zero to three arguments, through which Cell,
 * Table, IntPouch and MonoLoader raise their events and callbacks.
 */
using System;


namespace UnityLibrary.Additions
{
    /// <summary>
    /// Raises a delegate only when it is not null; callable as EventSender.SendEvent(action, ...)
    /// or as action.SendEvent(...).
    /// </summary>
    public static class EventSender
    {
        public static void SendEvent(this Action action)
        {
            // Events with no subscriber, such as those of IntPouch, and optional callbacks, such
            // as the onErorr of MonoLoader, which defaults to null, arrive here as null and are
            // skipped.
            if (action != null)
            {
                action();
            }
        }

        public static void SendEvent<T1>(this Action<T1> action, T1 p1)
        {
            if (action != null)
            {
                action(p1);
            }
        }

        public static void SendEvent<T1, T2>(this Action<T1, T2> action, T1 p1, T2 p2)
        {
            if (action != null)
            {
                action(p1, p2);
            }
        }

        public static void SendEvent<T1, T2, T3>(this Action<T1, T2, T3> action, T1 p1, T2 p2, T3 p3)
        {
            if (action != null)
            {
                action(p1, p2, p3);
            }
        }
    }
}
