// Stand-in for Unity's UnityEngine.Object (lifetime, lookup, Instantiate), written for this project's scripts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    /// <summary>Marks a non-public field as serialized: Instantiate copies it and Resources.Load fills it.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    /// <summary>Base of everything the engine owns: a name, and a life that Destroy ends at the end of the frame.</summary>
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; } = string.Empty;

        /// <summary>A destroyed object equals null, as in Unity.</summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed;
            bool bNull = (object)b == null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => o != null;

        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;

        public override int GetHashCode() => base.GetHashCode();

        public static void Destroy(Object obj)
        {
            if ((object)obj != null)
            {
                Engine.doomed.Add(obj);
            }
        }

        /// <summary>Keeps the root of the target's GameObject across LoadLevel.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            // Any object in a hierarchy marks its root as kept. Unity applies DontDestroyOnLoad
            // only to root objects, and for a child it logs a warning instead.
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
            {
                go.transform.root.gameObject.keep = true;
            }
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

        /// <summary>The first component of that type on an active in-scene object, in creation order.</summary>
        public static Object FindObjectOfType(Type type) => Engine.objects.Where(g => g.live).SelectMany(g => g.components).FirstOrDefault(type.IsInstanceOfType);

        /// <summary>
        /// Components of that type on in-scene objects (active ones only unless includeInactive), in creation order.
        /// </summary>
        public static T[] FindObjectsOfType<T>(bool includeInactive = false) where T : Object
        {
            return Engine.objects.Where(g => includeInactive ? !g.transform.root.gameObject.prefab : g.live)
                .SelectMany(g => g.components).OfType<T>().ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);

        /// <summary>
        /// Copies the GameObject hierarchy of original (a GameObject or a component) as Unity does:
        /// fresh components, serialized fields copied, inner references pointed at the copy; the copy
        /// is a scene root and its lifecycle starts at once.
        /// </summary>
        public static Object Instantiate(Object original)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            // A null original fails here with a NullReferenceException. Unity throws an
            // ArgumentException saying that the object to instantiate is null.
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            GameObject root = Clone(source, map);
            foreach (KeyValuePair<object, object> pair in map.ToArray())
            {
                if (pair.Key is Component)
                {
                    CopyFields(pair.Key, pair.Value, map);
                }
            }
            root.name = source.name + "(Clone)";
            root.prefab = false;
            root.Refresh();
            return (Object)map[original];
        }

        private static GameObject Clone(GameObject source, Dictionary<object, object> map)
        {
            var go = new GameObject(source.name, true);
            go.SetActiveSilently(source.activeSelf);
            map[source] = go;
            foreach (Component c in source.components)
            {
                map[c] = c is Transform ? go.transform : go.Attach((Component)Activator.CreateInstance(c.GetType(), true));
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject copy = Clone(child.gameObject, map);
                copy.prefab = false;
                copy.transform.parentT = go.transform;
                go.transform.children.Add(copy.transform);
            }
            return go;
        }

        internal static bool IsSerialized(FieldInfo f) => !f.IsStatic && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false));

        private static bool IsSerializable(Type t)
        {
            if (t.IsArray)
            {
                return IsSerializable(t.GetElementType());
            }
            if (t.IsGenericType)
            {
                return t.GetGenericTypeDefinition() == typeof(List<>) && IsSerializable(t.GetGenericArguments()[0]);
            }
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                || (t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && t.Namespace != "System");
        }

        private static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != typeof(Object) && t != null; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (IsSerialized(f) && IsSerializable(f.FieldType))
                    {
                        f.SetValue(to, Remap(f.GetValue(from), map));
                    }
                }
            }
        }

        private static object Remap(object value, Dictionary<object, object> map)
        {
            if (value == null || value is string || value.GetType().IsValueType)
            {
                return value;
            }
            if (value is Object o)
            {
                return map.TryGetValue(o, out object mapped) ? mapped : o;
            }
            // Every listener added with AddListener is copied, and it is retargeted when it is
            // bound to an object inside the copied hierarchy. In Unity, runtime listeners are not
            // serialized, so an instantiated copy gets only the listeners that were stored
            // persistently.
            if (value is UnityEvent e)
            {
                var copy = (UnityEvent)Activator.CreateInstance(e.GetType(), true);
                foreach (UnityAction call in e.calls)
                {
                    copy.calls.Add(call.Target != null && map.TryGetValue(call.Target, out object target)
                        ? (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), target, call.Method) : call);
                }
                return copy;
            }
            if (value is IList list)
            {
                Type type = value.GetType();
                IList copy = type.IsArray ? Array.CreateInstance(type.GetElementType(), list.Count) : (IList)Activator.CreateInstance(type);
                for (int i = 0; i < list.Count; i++)
                {
                    if (type.IsArray)
                    {
                        copy[i] = Remap(list[i], map);
                    }
                    else
                    {
                        copy.Add(Remap(list[i], map));
                    }
                }
                return copy;
            }
            object item = Activator.CreateInstance(value.GetType(), true);
            CopyFields(value, item, map);
            return item;
        }
    }
}
