// Part of a stand-in for the TreasureChest IoC container (no package registry serves it), written from its callers in this tree.

namespace TreasureChest
{
    /// <summary>
    /// Entry of a custom registration (<see cref="IChestFilling.AddCustom"/>).
    /// </summary>
    public sealed class CustomRegistration
    {
        private readonly Chest chest;

        internal CustomRegistration(Chest chest)
        {
            this.chest = chest;
        }

        /// <summary>
        /// Registers a singleton for T at once; the returned object refines it. Without
        /// ImplementedBy the implementation is looked up as for <see cref="IChestFilling.Add{T}"/>.
        /// </summary>
        public ServiceRegistration<T> Service<T>()
        {
            return new ServiceRegistration<T>(chest, chest.Register(Lifestyle.Singleton, null, typeof(T)));
        }

        /// <summary>
        /// Registers, as singletons, every class in the searched assemblies that implements T,
        /// each under T and under its own type.
        /// </summary>
        public ImplementationsRegistration<T> AllImplementationsOf<T>()
        {
            return new ImplementationsRegistration<T>(chest, chest.RegisterAllImplementationsOf(typeof(T)));
        }
    }
}
