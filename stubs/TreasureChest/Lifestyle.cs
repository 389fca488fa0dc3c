// Part of a stand-in for the TreasureChest IoC container (no package registry serves it), written from its callers in this tree.

namespace TreasureChest
{
    /// <summary>
    /// How long the instances of a registration live.
    /// </summary>
    internal enum Lifestyle
    {
        /// <summary>One instance for the life of the chest.</summary>
        Singleton,

        /// <summary>A new instance for every fetch; returning it destroys it.</summary>
        Transient,

        /// <summary>Returned instances are kept and handed out again.</summary>
        Pooled
    }
}
