// Part of a stand-in for the TreasureChest IoC container (no package registry serves it), written from its callers in this tree.
using System.Collections.Generic;

namespace TreasureChest
{
    /// <summary>
    /// An instance the chest created and has not destroyed yet.
    /// </summary>
    internal sealed class LiveComponent
    {
        public LiveComponent(object instance, Registration registration, long sequence, List<object> ownedDependencies)
        {
            Instance = instance;
            Registration = registration;
            Sequence = sequence;
            OwnedDependencies = ownedDependencies;
        }

        public object Instance { get; }

        public Registration Registration { get; }

        /// <summary>
        /// Creation order; the chest destroys its components in reverse order.
        /// </summary>
        public long Sequence { get; }

        /// <summary>
        /// Transient and pooled instances built for this one's constructor; they are returned to
        /// the chest when this one is destroyed.
        /// </summary>
        public List<object> OwnedDependencies { get; }

        /// <summary>
        /// True while a pooled instance waits in its pool.
        /// </summary>
        public bool InPool { get; set; }
    }
}
