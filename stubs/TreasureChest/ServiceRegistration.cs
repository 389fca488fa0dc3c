// Part of a stand-in for the TreasureChest IoC container (no package registry serves it), written from its callers in this tree.
using System;

namespace TreasureChest
{
    /// <summary>
    /// Refines a registration made by <see cref="CustomRegistration.Service{T}"/>.
    /// </summary>
    public sealed class ServiceRegistration<T>
    {
        private readonly Chest chest;
        private readonly Registration registration;

        internal ServiceRegistration(Chest chest, Registration registration)
        {
            this.chest = chest;
            this.registration = registration;
        }

        /// <summary>
        /// Makes the same component fetchable as T2 too.
        /// </summary>
        public ServiceRegistration<T> AlsoRegisterFor<T2>()
        {
            chest.AddService(registration, typeof(T2));
            return this;
        }

        public ServiceRegistration<T> ImplementedBy<TImpl>() where TImpl : class, T
        {
            return ImplementedBy(typeof(TImpl));
        }

        /// <summary>
        /// Sets the class to build; it must implement every service of the registration.
        /// </summary>
        public ServiceRegistration<T> ImplementedBy(Type implementationType)
        {
            chest.SetImplementation(registration, implementationType);
            return this;
        }

        /// <summary>
        /// TLifestyle is <see cref="SingletonLifestyle"/> or <see cref="TransientLifestyle"/>.
        /// </summary>
        public ServiceRegistration<T> WithLifestyle<TLifestyle>()
        {
            chest.SetLifestyle(registration, typeof(TLifestyle));
            return this;
        }

        /// <summary>
        /// Runs on every instance right after it is built.
        /// </summary>
        public ServiceRegistration<T> OnCreateDo(Action<T> action)
        {
            chest.AddOnCreate(registration, o => action((T)o));
            return this;
        }

        /// <summary>
        /// Runs on every instance when the chest destroys it.
        /// </summary>
        public ServiceRegistration<T> OnDestroyDo(Action<T> action)
        {
            chest.AddOnDestroy(registration, o => action((T)o));
            return this;
        }

        /// <summary>
        /// Passes value to the constructor parameter with this name.
        /// </summary>
        public ServiceRegistration<T> Arg(string name, object value)
        {
            chest.SetArg(registration, name, value);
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
