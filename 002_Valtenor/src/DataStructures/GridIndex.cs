/*
 * Hands out consecutive integer indices, starting at 0, to grid points in the order they are
 * added, and maps each point back to its index. A point is keyed by x + y * maxX, so with maxX 10
 * the point (3, 2) has key 23.
 */
#define CODE_ANALYSIS

namespace Valtenor.DataStructures
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Collections.Generic;

    /// <summary>
    /// An integer counter assigned to the grid point locations.
    /// It only works for small enough grids to still cover the entire integer range.
    /// </summary>
    public class GridIndex
    {
        readonly Dictionary<int,int> map  = new Dictionary<int,int>();
        readonly int maxX;
        [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        private readonly int maxY;
        int indexCounter;

        [SuppressMessage("Microsoft.Usage", "CA2208:InstantiateArgumentExceptionsCorrectly")]
        public GridIndex(int maxX, int maxY, int initialCapacity)
        {
            this.maxX = maxX;
            this.maxY = maxY;
            map = new Dictionary<int, int>(initialCapacity);

            // Refuses grids whose cell count maxX times maxY does not fit in an int; the product
            // is taken in long so the check itself cannot overflow.
            if ((long)maxX * (long)maxY > int.MaxValue)
            {
                throw new ArgumentOutOfRangeException();
            }
        }

        public int Count
        {
            get { return map.Count; }
        }

        public bool Contains(int x, int y)
        {
            int key = CalculateKey(x, y);
            return map.ContainsKey(key);
        }

        /// <summary>
        /// Adding the same point twice throws from Dictionary.Add, and the counter is not advanced
        /// in that case.
        /// </summary>
        public int Add(int x, int y)
        {
            int key = CalculateKey(x, y);
            map.Add(key, indexCounter);
            return indexCounter++;
        }

        /// <summary>
        /// Throws KeyNotFoundException for a point that was never added.
        /// </summary>
        public int Get(int x, int y)
        {
            int key = CalculateKey(x, y);
            return map[key];
        }

        private int CalculateKey(int x, int y)
        {
            return x + y * maxX;
        }
    }
}
