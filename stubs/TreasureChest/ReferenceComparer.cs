// Part of a stand-in for the TreasureChest IoC container (no package registry serves it), written from its callers in this tree.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace TreasureChest
{
    /// <summary>
    /// Compares components by reference, whatever their own Equals says.
    /// </summary>
    internal sealed class ReferenceComparer : IEqualityComparer<object>
    {
        public static readonly ReferenceComparer Instance = new ReferenceComparer();

        public new bool Equals(object x, object y)
        {
            return ReferenceEquals(x, y);
        }

        public int GetHashCode(object obj)
        {
            return RuntimeHelpers.GetHashCode(obj);
        }
    }
}
