// Part of a stand-in for Wintellect.PowerCollections (no package registry serves it), written from its callers in this tree.
using System.Collections;
using System.Collections.Generic;

namespace Wintellect.PowerCollections
{
    /// <summary>
    /// A set kept in sorted order, handing on to <see cref="SortedSet{T}"/>. The tree uses it only
    /// as a return type; Add lets an implementation fill it and enumeration lets a caller read it.
    /// </summary>
    public class OrderedSet<T> : IEnumerable<T>
    {
        private readonly SortedSet<T> items = new SortedSet<T>();

        /// <summary>
        /// Adds the item; returns false when it was already there.
        /// </summary>
        public bool Add(T item)
        {
            return items.Add(item);
        }

        /// <summary>
        /// Enumerates the items in ascending order.
        /// </summary>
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
