// Part of a stand-in for the TreasureChest IoC container (no package registry serves it), written from its callers in this tree.

namespace TreasureChest.Policies
{
    /// <summary>
    /// An installed extension that implements this is told about every component the chest
    /// creates, after its constructor and its OnCreateDo actions have run.
    /// </summary>
    public interface IAfterComponentCreatedPolicy
    {
        void AfterCreated(object instance, IRegistrationHandler registrationHandler);
    }
}
