// Part of a stand-in for the TreasureChest IoC container (no package registry serves it), written from its callers in this tree.

namespace TreasureChest
{
    /// <summary>
    /// Marker for WithLifestyle: a singleton registration.
    /// </summary>
    public sealed class SingletonLifestyle
    {
        private SingletonLifestyle()
        {
        }
    }
}
