// Part of a stand-in for the TreasureChest IoC container (no package registry serves it), written from its callers in this tree.

namespace TreasureChest.Policies
{
    /// <summary>
    /// The registration a created component came from, as handed to
    /// <see cref="IAfterComponentCreatedPolicy.AfterCreated"/>.
    /// </summary>
    public interface IRegistrationHandler
    {
    }
}
