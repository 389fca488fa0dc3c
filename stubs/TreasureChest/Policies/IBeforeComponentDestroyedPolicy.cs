// Part of a stand-in for the TreasureChest IoC container (no package registry serves it), written from its callers in this tree.

namespace TreasureChest.Policies
{
    /// <summary>
    /// An installed extension that implements this is told about every component the chest
    /// destroys, before its OnDestroyDo actions run and before it is disposed.
    /// </summary>
    public interface IBeforeComponentDestroyedPolicy
    {
        void BeforeDestroyed(object instance);
    }
}
