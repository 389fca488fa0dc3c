// Part of a stand-in for the TreasureChest IoC container (no package registry serves it), written from its callers in this tree.

namespace TreasureChest
{
    /// <summary>
    /// The chest as the extensions see it: fetching, filling and a few chest-wide settings.
    /// </summary>
    public interface IChestMaster : IChest, IChestFilling
    {
        /// <summary>
        /// Adds the assembly of T to the assemblies searched for implementations of registered
        /// interfaces and for <see cref="CustomRegistration.AllImplementationsOf{T}"/>.
        /// </summary>
        void RegisterAssemblyOf<T>();

        /// <summary>
        /// Throws InvalidOperationException unless an extension of type TExtension has been
        /// installed.
        /// </summary>
        void AssertExtensionIsInstalled<TExtension>() where TExtension : ChestExtensionBase;

        /// <summary>
        /// Records that dependent uses dependency, so that when the chest is disposed the
        /// dependent is destroyed before the dependency.
        /// </summary>
        void RegisterDependency(object dependency, object dependent);
    }
}
