/*
 * Static helpers: Transform extensions that reset local or world placement, and SendEvent
 * overloads that invoke a delegate only when it is non-null.
 */
using System;
using UnityEngine;

namespace ValviLix.UnityTimers
{
    public static class TimersHelper
    {
        public static void ResetLocal(this Transform transform)
        {
            transform.localPosition = Vector3.zero;
            // Euler of a zero vector is the identity rotation.
            transform.localRotation = Quaternion.Euler(Vector3.zero);
            transform.localScale = Vector3.one;
        }

        public static void ResetGlobal(this Transform transform)
        {
            transform.position = Vector3.zero;
            transform.rotation = Quaternion.Euler(Vector3.zero);
            // Scale stays local here because Unity's world scale, lossyScale, is read-only.
            transform.localScale = Vector3.one;
        }

        public static void SendEvent(Action action)
        {
            // A null delegate, such as an event with no subscribers, is skipped instead of
            // throwing NullReferenceException. Because the delegate arrives as a parameter, the
            // check and the call use the same value.
            if (action != null)
            {
                action();
            }
        }

        public static void SendEvent<T1>(Action<T1> action, T1 p1)
        {
            if (action != null)
            {
                action(p1);
            }
        }
    }
}
