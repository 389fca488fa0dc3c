// Part of a stand-in for the TreasureChest IoC container (no package registry serves it), written from its callers in this tree.

namespace TreasureChest
{
    /// <summary>
    /// Marker for WithLifestyle: a transient registration.
    /// </summary>
    public sealed class TransientLifestyle
    {
        private TransientLifestyle()
        {
        }
    }
}
