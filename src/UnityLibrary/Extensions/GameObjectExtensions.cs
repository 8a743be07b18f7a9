using System.Collections.Generic;
using System.Linq;
using UnityEngine;


namespace UnityLibrary.Extensions
{
    public static class GameObjectExtensions
    {
        /// <summary>
        /// The behaviours on the object and its children that are of T, which may be an interface.
        /// </summary>
        public static IEnumerable<T> GetGenericComponentsInChildren<T>(this GameObject gameObject)
        {
            return gameObject.GetComponentsInChildren<MonoBehaviour>().OfType<T>();
        }
    }
}
