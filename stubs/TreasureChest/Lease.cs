// Part of a stand-in for the TreasureChest IoC container (no package registry serves it), written from its callers in this tree.
using System;

namespace TreasureChest
{
    /// <summary>
    /// A component fetched from a chest. Disposing it returns the component to the chest, which
    /// destroys a transient one and keeps a singleton alive.
    /// </summary>
    public sealed class Lease<T> : IDisposable
    {
        private readonly IChest chest;
        private readonly T instance;
        private bool returned;

        internal Lease(IChest chest, T instance)
        {
            this.chest = chest;
            this.instance = instance;
        }

        /// <summary>
        /// The fetched component.
        /// </summary>
        public T Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Returns the component to the chest, once.
        /// </summary>
        public void Dispose()
        {
            if (!returned)
            {
                returned = true;
                chest.Return(instance);
            }
        }

        /// <summary>
        /// Lets a lease stand where the component itself is expected.
        /// </summary>
        public static implicit operator T(Lease<T> lease)
        {
            return lease.instance;
        }
    }
}
