using System;
using System.Collections.Generic;
using UnityLibrary.Additions;


namespace UnityLibrary.Metagame.Pouch
{
    /// <summary>
    /// Integer resource counts per registered id, each with an optional maximum.
    /// </summary>
    public sealed class IntPouch : IPouch<int>
    {
        public event Action<int, int> ResourceCountChanged;
        public event Action<int, int?> ResourceMaxCountChanged;
        public event Action<int, int> ResourceLack;
        public event Action<int, int> ResourceAtMax;

        private readonly Dictionary<int, int> counts = new Dictionary<int, int>();
        private readonly Dictionary<int, int?> maxCounts = new Dictionary<int, int?>();

        public IEnumerable<int> ResourcesIds
        {
            get
            {
                return counts.Keys;
            }
        }

        /// <summary>
        /// Fails for an unregistered id, and with ResourceAtMax (the count asked) when the sum
        /// would pass the maximum.
        /// </summary>
        public bool TryIncreaseResource(int id, int count)
        {
            if (!HasResource(id))
            {
                return false;
            }
            var newCount = counts[id] + count;
            var maxCount = GetMaxResourceCount(id);
            if (maxCount.HasValue && newCount > maxCount.Value)
            {
                ResourceAtMax.SendEvent(id, count);
                return false;
            }
            SetCount(id, newCount);
            return true;
        }

        /// <summary>
        /// Fails for an unregistered id, and with ResourceLack (the count asked) when fewer are
        /// held.
        /// </summary>
        public bool TryDecreaseResource(int id, int count)
        {
            if (!HasResource(id))
            {
                return false;
            }
            if (counts[id] < count)
            {
                ResourceLack.SendEvent(id, count);
                return false;
            }
            SetCount(id, counts[id] - count);
            return true;
        }

        /// <summary>
        /// Registers the id with a count of 0; an id already registered keeps its count.
        /// </summary>
        public void AddResource(int id)
        {
            if (!HasResource(id))
            {
                counts.Add(id, 0);
            }
        }

        public bool HasResource(int id)
        {
            return counts.ContainsKey(id);
        }

        public void RemoveResource(int id)
        {
            counts.Remove(id);
            maxCounts.Remove(id);
        }

        /// <summary>
        /// 0 for an unregistered id.
        /// </summary>
        public int GetResource(int id)
        {
            int count;
            return counts.TryGetValue(id, out count) ? count : 0;
        }

        public int? GetMaxResourceCount(int id)
        {
            int? maxCount;
            return maxCounts.TryGetValue(id, out maxCount) ? maxCount : null;
        }

        public void SetMaxResourceCount(int id, int? maxCount)
        {
            maxCounts[id] = maxCount;
            ResourceMaxCountChanged.SendEvent(id, maxCount);
        }

        /// <summary>
        /// Drops the ids and their counts; the maximums stay.
        /// </summary>
        public void ClearResourcesOnly()
        {
            counts.Clear();
        }

        /// <summary>
        /// Drops the ids, their counts and the maximums.
        /// </summary>
        public void Clear()
        {
            counts.Clear();
            maxCounts.Clear();
        }

        private void SetCount(int id, int count)
        {
            counts[id] = count;
            ResourceCountChanged.SendEvent(id, count);
        }
    }
}
