// Part of a stand-in for the TreasureChest IoC container (no package registry serves it), written from its callers in this tree.
using System;

namespace TreasureChest
{
    /// <summary>
    /// Hands out components and takes them back.
    /// </summary>
    public interface IChest
    {
        /// <summary>
        /// Fetches the component registered first for the service T. Disposing the lease
        /// returns the component (a singleton stays alive).
        /// </summary>
        Lease<T> Fetch<T>();

        /// <summary>
        /// Fetches the component registered first for the given service type.
        /// </summary>
        Lease<object> Fetch(Type serviceType);

        /// <summary>
        /// Gives back a component fetched earlier: a transient one is destroyed, a pooled one goes
        /// back to its pool, a singleton or an unknown object is left alone.
        /// </summary>
        void Return(object component);
    }
}
