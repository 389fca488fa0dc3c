// Part of a stand-in for the TreasureChest IoC container (no package registry serves it), written from its callers in this tree.

namespace TreasureChest.Policies
{
    /// <summary>
    /// Marker that an extension declares; the chest attaches no behaviour to it, since no caller
    /// relies on any.
    /// </summary>
    public interface IGlobalChestPolicy
    {
    }
}
