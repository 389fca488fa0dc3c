// Part of a stand-in for Wintellect.PowerCollections (no package registry serves it), written from its callers in this tree.
using System.Collections;
using System.Collections.Generic;

namespace Wintellect.PowerCollections
{
    /// <summary>
    /// An unordered set, handing on to <see cref="HashSet{T}"/>.
    /// </summary>
    public class Set<T> : IEnumerable<T>
    {
        private readonly HashSet<T> items = new HashSet<T>();

        /// <summary>
        /// Adds the item; returns false when it was already there.
        /// </summary>
        public bool Add(T item)
        {
            return items.Add(item);
        }

        /// <summary>
        /// Adds every item of the sequence.
        /// </summary>
        public void AddMany(IEnumerable<T> collection)
        {
            items.UnionWith(collection);
        }

        public bool Contains(T item)
        {
            return items.Contains(item);
        }

        public void Clear()
        {
            items.Clear();
        }

        public IEnumerator<T> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
