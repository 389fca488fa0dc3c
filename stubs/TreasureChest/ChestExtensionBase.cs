// Part of a stand-in for the TreasureChest IoC container (no package registry serves it), written from its callers in this tree.

namespace TreasureChest
{
    /// <summary>
    /// Base of the extensions that fill a chest. The host creates each extension and hands it to
    /// <see cref="Chest.Install"/>, which calls <see cref="Initialize"/>.
    /// </summary>
    public abstract class ChestExtensionBase
    {
        /// <summary>
        /// The chest the extension was installed into; set by <see cref="Initialize"/>.
        /// </summary>
        protected IChestMaster Chest { get; private set; }

        /// <summary>
        /// Called once when the extension is installed. Overrides call the base first and then
        /// register their components.
        /// </summary>
        public virtual void Initialize(IChestMaster chest)
        {
            Chest = chest;
        }
    }
}
