using System.Collections.Generic;
using System.Linq;


namespace UnityLibrary.Extensions
{
    public static class EnumerableExtensions
    {
        private static readonly System.Random random = new System.Random();

        /// <summary>
        /// A uniformly chosen element, or the default value (null) when the sequence is empty.
        /// </summary>
        public static T Random<T>(this IEnumerable<T> source)
        {
            var items = source.ToList();
            return items.Count == 0 ? default(T) : items[random.Next(items.Count)];
        }
    }
}
