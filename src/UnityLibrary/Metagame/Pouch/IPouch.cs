/*
 * Tracks a TCount amount per int resource id, each with an optional nullable maximum. Try methods
 * return a bool for success. Events report count changes, maximum changes, lack and reaching the
 * maximum. Clear and ClearResourcesOnly give two levels of reset.
 */
using System;
using System.Collections.Generic;


namespace UnityLibrary.Metagame.Pouch
{
    /// <summary>
    /// TCount must be a value type so that the maximum can be written as TCount?.
    /// </summary>
    public interface IPouch<TCount> where TCount : struct
    {
        event Action<int, TCount> ResourceCountChanged;
        event Action<int, TCount?> ResourceMaxCountChanged;
        event Action<int, TCount> ResourceLack;
        event Action<int, TCount> ResourceAtMax;

        IEnumerable<int> ResourcesIds { get; }

        bool TryIncreaseResource(int id, TCount count);
        bool TryDecreaseResource(int id, TCount count);
        void AddResource(int id);
        bool HasResource(int id);
        void RemoveResource(int id);
        TCount GetResource(int id);
        TCount? GetMaxResourceCount(int id);
        void SetMaxResourceCount(int id, TCount? maxCount);
        void ClearResourcesOnly();
        void Clear();
    }
}
