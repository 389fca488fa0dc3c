// Part of a stand-in for the TreasureChest IoC container (no package registry serves it), written from its callers in this tree.
using System.Collections.Generic;

namespace TreasureChest
{
    /// <summary>
    /// Refines the registrations made by <see cref="CustomRegistration.AllImplementationsOf{T}"/>.
    /// </summary>
    public sealed class ImplementationsRegistration<T>
    {
        private readonly Chest chest;
        private readonly List<Registration> registrations;

        internal ImplementationsRegistration(Chest chest, List<Registration> registrations)
        {
            this.chest = chest;
            this.registrations = registrations;
        }

        /// <summary>
        /// TLifestyle is <see cref="SingletonLifestyle"/> or <see cref="TransientLifestyle"/>.
        /// </summary>
        public ImplementationsRegistration<T> WithLifestyle<TLifestyle>()
        {
            foreach (Registration registration in registrations)
            {
                chest.SetLifestyle(registration, typeof(TLifestyle));
            }
            return this;
        }

        /// <summary>
        /// Back to the chest's filling.
        /// </summary>
        public IChestFilling Done
        {
            get { return chest; }
        }
    }
}
