// Part of a stand-in for the TreasureChest IoC container (no package registry serves it), written from its callers in this tree.
using System;

namespace TreasureChest
{
    /// <summary>
    /// Fluent registration of components. Registrations may be added at any time, also after the
    /// extensions have been installed.
    /// </summary>
    public interface IChestFilling
    {
        /// <summary>
        /// Registers a singleton for T. When T is an interface or abstract class its
        /// implementation is looked up, at first use, in the searched assemblies.
        /// </summary>
        IChestFilling Add<T>();

        /// <summary>
        /// Registers TImpl as a singleton for TService.
        /// </summary>
        IChestFilling Add<TService, TImpl>() where TImpl : TService;

        /// <summary>
        /// Registers one TImpl singleton for both services.
        /// </summary>
        IChestFilling Add<TService1, TService2, TImpl>() where TImpl : TService1, TService2;

        /// <summary>
        /// Registers implementationType as a singleton for serviceType.
        /// </summary>
        IChestFilling Add(Type serviceType, Type implementationType);

        /// <summary>
        /// Registers T as transient: every fetch builds a new instance.
        /// </summary>
        IChestFilling AddTransient<T>();

        IChestFilling AddTransient<TService, TImpl>() where TImpl : TService;

        IChestFilling AddTransient<TService1, TService2, TImpl>() where TImpl : TService1, TService2;

        /// <summary>
        /// Registers T as pooled: returned instances are kept and handed out again.
        /// </summary>
        IChestFilling AddPooled<T>();

        /// <summary>
        /// Registers an existing instance as the singleton for T. The chest does not destroy it.
        /// </summary>
        IChestFilling AddInstance<T>(T instance);

        /// <summary>
        /// Registers a typed factory: the chest implements the interface TFactory. A method that
        /// returns something builds the component registered for its return type, passing its
        /// arguments to the constructor; a void method returns its arguments to the chest.
        /// </summary>
        IChestFilling AddFactory<TFactory>() where TFactory : class;

        /// <summary>
        /// Starts a custom registration.
        /// </summary>
        CustomRegistration AddCustom { get; }

        /// <summary>
        /// Ends a chain of registrations.
        /// </summary>
        IChestFilling Done();
    }
}
