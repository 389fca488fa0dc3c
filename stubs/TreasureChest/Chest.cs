// Part of a stand-in for the TreasureChest IoC container (no package registry serves it), written from its callers in this tree.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using TreasureChest.Policies;

namespace TreasureChest
{
    /// <summary>
    /// The container. The host creates one, installs its extensions, fetches what it needs and
    /// disposes the chest at the end:
    /// <code>
    /// var chest = new Chest();
    /// chest.Install(new AppCoreExtension(), new TypeHandlersExtension(), ...);
    /// var presenter = chest.Fetch&lt;MainPresenter&gt;().Instance;
    /// ...
    /// chest.Dispose();
    /// </code>
    /// All members are thread-safe (one lock, re-entered by callbacks on the same thread).
    /// </summary>
    public class Chest : IChestMaster, IDisposable
    {
        private readonly object sync = new object();
        private readonly Dictionary<Type, List<Registration>> registrationsByService = new Dictionary<Type, List<Registration>>();
        private readonly List<Assembly> searchedAssemblies = new List<Assembly>();
        private readonly Dictionary<Assembly, Type[]> typesByAssembly = new Dictionary<Assembly, Type[]>();
        private readonly List<ChestExtensionBase> extensions = new List<ChestExtensionBase>();
        private readonly List<IAfterComponentCreatedPolicy> creationPolicies = new List<IAfterComponentCreatedPolicy>();
        private readonly List<IBeforeComponentDestroyedPolicy> destructionPolicies = new List<IBeforeComponentDestroyedPolicy>();
        private readonly Dictionary<object, LiveComponent> liveComponents = new Dictionary<object, LiveComponent>(ReferenceComparer.Instance);
        private readonly Dictionary<object, List<object>> dependentsByDependency = new Dictionary<object, List<object>>(ReferenceComparer.Instance);
        private readonly HashSet<Registration> beingBuilt = new HashSet<Registration>();
        private long sequence;
        private bool disposed;

        /// <summary>
        /// Installs the extensions in the given order: each one's assembly joins the searched
        /// assemblies, its Initialize runs, and from then on the chest applies the policies it
        /// implements (<see cref="IAfterComponentCreatedPolicy"/>,
        /// <see cref="IBeforeComponentDestroyedPolicy"/>). Extensions that are IDisposable are
        /// disposed with the chest.
        /// </summary>
        public void Install(params ChestExtensionBase[] extensionsToInstall)
        {
            lock (sync)
            {
                foreach (ChestExtensionBase extension in extensionsToInstall)
                {
                    extensions.Add(extension);
                    AddSearchedAssembly(extension.GetType().Assembly);
                    extension.Initialize(this);
                    IAfterComponentCreatedPolicy creationPolicy = extension as IAfterComponentCreatedPolicy;
                    if (creationPolicy != null)
                    {
                        creationPolicies.Add(creationPolicy);
                    }
                    IBeforeComponentDestroyedPolicy destructionPolicy = extension as IBeforeComponentDestroyedPolicy;
                    if (destructionPolicy != null)
                    {
                        destructionPolicies.Add(destructionPolicy);
                    }
                }
            }
        }

        #region IChest

        public Lease<T> Fetch<T>()
        {
            lock (sync)
            {
                return new Lease<T>(this, (T)Resolve(typeof(T), null));
            }
        }

        public Lease<object> Fetch(Type serviceType)
        {
            lock (sync)
            {
                return new Lease<object>(this, Resolve(serviceType, null));
            }
        }

        public void Return(object component)
        {
            if (component == null)
            {
                return;
            }
            lock (sync)
            {
                LiveComponent live;
                if (!liveComponents.TryGetValue(component, out live))
                {
                    return;
                }
                switch (live.Registration.Lifestyle)
                {
                    case Lifestyle.Transient:
                        Destroy(live, true);
                        break;
                    case Lifestyle.Pooled:
                        if (!live.InPool)
                        {
                            live.InPool = true;
                            live.Registration.Pool.Push(component);
                        }
                        break;
                }
            }
        }

        #endregion

        #region IChestMaster

        public void RegisterAssemblyOf<T>()
        {
            lock (sync)
            {
                AddSearchedAssembly(typeof(T).Assembly);
            }
        }

        public void AssertExtensionIsInstalled<TExtension>() where TExtension : ChestExtensionBase
        {
            lock (sync)
            {
                if (!extensions.OfType<TExtension>().Any())
                {
                    throw new InvalidOperationException(string.Format(
                        "The chest extension {0} must be installed first.", typeof(TExtension).FullName));
                }
            }
        }

        public void RegisterDependency(object dependency, object dependent)
        {
            lock (sync)
            {
                List<object> dependents;
                if (!dependentsByDependency.TryGetValue(dependency, out dependents))
                {
                    dependents = new List<object>();
                    dependentsByDependency.Add(dependency, dependents);
                }
                if (!dependents.Contains(dependent, ReferenceComparer.Instance))
                {
                    dependents.Add(dependent);
                }
            }
        }

        #endregion

        #region IChestFilling

        public IChestFilling Add<T>()
        {
            Register(Lifestyle.Singleton, null, typeof(T));
            return this;
        }

        public IChestFilling Add<TService, TImpl>() where TImpl : TService
        {
            Register(Lifestyle.Singleton, typeof(TImpl), typeof(TService));
            return this;
        }

        public IChestFilling Add<TService1, TService2, TImpl>() where TImpl : TService1, TService2
        {
            Register(Lifestyle.Singleton, typeof(TImpl), typeof(TService1), typeof(TService2));
            return this;
        }

        public IChestFilling Add(Type serviceType, Type implementationType)
        {
            if (implementationType == null)
            {
                throw new ArgumentNullException("implementationType");
            }
            Register(Lifestyle.Singleton, implementationType, serviceType);
            return this;
        }

        public IChestFilling AddTransient<T>()
        {
            Register(Lifestyle.Transient, null, typeof(T));
            return this;
        }

        public IChestFilling AddTransient<TService, TImpl>() where TImpl : TService
        {
            Register(Lifestyle.Transient, typeof(TImpl), typeof(TService));
            return this;
        }

        public IChestFilling AddTransient<TService1, TService2, TImpl>() where TImpl : TService1, TService2
        {
            Register(Lifestyle.Transient, typeof(TImpl), typeof(TService1), typeof(TService2));
            return this;
        }

        public IChestFilling AddPooled<T>()
        {
            Register(Lifestyle.Pooled, null, typeof(T));
            return this;
        }

        public IChestFilling AddInstance<T>(T instance)
        {
            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }
            lock (sync)
            {
                Registration registration = Register(Lifestyle.Singleton, instance.GetType(), typeof(T));
                registration.Instance = instance;
                registration.HasInstance = true;
            }
            return this;
        }

        public IChestFilling AddFactory<TFactory>() where TFactory : class
        {
            Type factoryType = typeof(TFactory);
            if (!factoryType.IsInterface)
            {
                throw new ArgumentException(string.Format("A typed factory must be an interface: {0}.", factoryType.FullName));
            }
            lock (sync)
            {
                Registration registration = Register(Lifestyle.Singleton, factoryType, factoryType);
                registration.Creator = () => new TypedFactoryProxy(factoryType, this).GetTransparentProxy();
            }
            return this;
        }

        public CustomRegistration AddCustom
        {
            get { return new CustomRegistration(this); }
        }

        public IChestFilling Done()
        {
            return this;
        }

        #endregion

        /// <summary>
        /// Destroys every component still alive, newest first, but each one's registered
        /// dependents (<see cref="RegisterDependency"/>) before it; then disposes the extensions
        /// that are IDisposable, the last installed first.
        /// </summary>
        public void Dispose()
        {
            lock (sync)
            {
                if (disposed)
                {
                    return;
                }
                disposed = true;
                foreach (LiveComponent live in liveComponents.Values.OrderByDescending(c => c.Sequence).ToList())
                {
                    DestroyWithDependents(live);
                }
                for (int i = extensions.Count - 1; i >= 0; i--)
                {
                    IDisposable disposable = extensions[i] as IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }
            }
        }

        #region Registration (used by the custom registration classes)

        internal Registration Register(Lifestyle lifestyle, Type implementationType, params Type[] services)
        {
            lock (sync)
            {
                Registration registration = new Registration(lifestyle, implementationType);
                foreach (Type service in services)
                {
                    AddService(registration, service);
                }
                return registration;
            }
        }

        internal void AddService(Registration registration, Type service)
        {
            lock (sync)
            {
                if (registration.ImplementationType != null)
                {
                    CheckImplements(registration.ImplementationType, service);
                }
                if (registration.Services.Contains(service))
                {
                    return;
                }
                registration.Services.Add(service);
                List<Registration> registrations;
                if (!registrationsByService.TryGetValue(service, out registrations))
                {
                    registrations = new List<Registration>();
                    registrationsByService.Add(service, registrations);
                }
                registrations.Add(registration);
            }
        }

        internal List<Registration> RegisterAllImplementationsOf(Type service)
        {
            lock (sync)
            {
                List<Registration> registrations = new List<Registration>();
                foreach (Type implementation in FindImplementations(service))
                {
                    registrations.Add(Register(Lifestyle.Singleton, implementation, service, implementation));
                }
                return registrations;
            }
        }

        internal void SetImplementation(Registration registration, Type implementationType)
        {
            lock (sync)
            {
                foreach (Type service in registration.Services)
                {
                    CheckImplements(implementationType, service);
                }
                registration.ImplementationType = implementationType;
            }
        }

        internal void SetLifestyle(Registration registration, Type lifestyleMarker)
        {
            Lifestyle lifestyle;
            if (lifestyleMarker == typeof(SingletonLifestyle))
            {
                lifestyle = Lifestyle.Singleton;
            }
            else if (lifestyleMarker == typeof(TransientLifestyle))
            {
                lifestyle = Lifestyle.Transient;
            }
            else
            {
                throw new ArgumentException(string.Format("Unknown lifestyle {0}.", lifestyleMarker.FullName));
            }
            lock (sync)
            {
                registration.Lifestyle = lifestyle;
            }
        }

        internal void AddOnCreate(Registration registration, Action<object> action)
        {
            lock (sync)
            {
                registration.OnCreate.Add(action);
            }
        }

        internal void AddOnDestroy(Registration registration, Action<object> action)
        {
            lock (sync)
            {
                registration.OnDestroy.Add(action);
            }
        }

        internal void SetArg(Registration registration, string name, object value)
        {
            lock (sync)
            {
                registration.Args[name] = value;
            }
        }

        #endregion

        /// <summary>
        /// Serves a typed factory method: builds or hands out the component registered for the
        /// method's return type. A Type argument naming a subtype of the return type picks that
        /// component instead; the other arguments go to its constructor.
        /// </summary>
        internal object CreateForFactory(MethodInfo method, object[] args)
        {
            lock (sync)
            {
                ParameterInfo[] parameters = method.GetParameters();
                Type componentType = method.ReturnType;
                List<string> names = new List<string>();
                List<Type> types = new List<Type>();
                List<object> values = new List<object>();
                for (int i = 0; i < parameters.Length; i++)
                {
                    Type typeArgument = args[i] as Type;
                    if (parameters[i].ParameterType == typeof(Type) && typeArgument != null && method.ReturnType.IsAssignableFrom(typeArgument))
                    {
                        componentType = typeArgument;
                        continue;
                    }
                    names.Add(parameters[i].Name);
                    types.Add(parameters[i].ParameterType);
                    values.Add(args[i]);
                }
                FactoryArguments factoryArguments = new FactoryArguments(names.ToArray(), types.ToArray(), values.ToArray());
                return Obtain(FindRegistration(componentType), factoryArguments, null);
            }
        }

        #region Resolution

        private object Resolve(Type service, List<object> owner)
        {
            if (IsChestService(service))
            {
                return this;
            }
            return Obtain(FindRegistration(service), null, owner);
        }

        private static bool IsChestService(Type type)
        {
            return type == typeof(IChest) || type == typeof(IChestMaster) || type == typeof(IChestFilling);
        }

        private Registration FindRegistration(Type service)
        {
            List<Registration> registrations;
            if (!registrationsByService.TryGetValue(service, out registrations) || registrations.Count == 0)
            {
                throw new InvalidOperationException(string.Format("No component is registered for {0}.", service.FullName));
            }
            return registrations[0];
        }

        private bool IsRegistered(Type service)
        {
            List<Registration> registrations;
            return registrationsByService.TryGetValue(service, out registrations) && registrations.Count > 0;
        }

        /// <summary>
        /// Hands out an instance as the registration's lifestyle says. Transient and pooled
        /// instances built for a constructor are added to the owner's list.
        /// </summary>
        private object Obtain(Registration registration, FactoryArguments factoryArguments, List<object> owner)
        {
            object instance;
            switch (registration.Lifestyle)
            {
                case Lifestyle.Singleton:
                    if (!registration.HasInstance)
                    {
                        instance = Create(registration, factoryArguments, true);
                        registration.Instance = instance;
                        registration.HasInstance = true;
                    }
                    return registration.Instance;
                case Lifestyle.Pooled:
                    if (registration.Pool.Count > 0)
                    {
                        instance = registration.Pool.Pop();
                        liveComponents[instance].InPool = false;
                    }
                    else
                    {
                        instance = Create(registration, factoryArguments, false);
                    }
                    break;
                default:
                    instance = Create(registration, factoryArguments, false);
                    break;
            }
            if (owner != null)
            {
                owner.Add(instance);
            }
            return instance;
        }

        private object[] ResolveAll(Type service, List<object> owner)
        {
            List<Registration> registrations;
            registrationsByService.TryGetValue(service, out registrations);
            List<Registration> snapshot = registrations != null ? new List<Registration>(registrations) : new List<Registration>();
            object[] instances = (object[])Array.CreateInstance(service.IsValueType ? typeof(object) : service, snapshot.Count);
            for (int i = 0; i < snapshot.Count; i++)
            {
                instances[i] = Obtain(snapshot[i], null, owner);
            }
            return instances;
        }

        /// <summary>
        /// Builds an instance, records it as alive, then runs the registration's OnCreateDo
        /// actions and the creation policies.
        /// </summary>
        private object Create(Registration registration, FactoryArguments factoryArguments, bool singleton)
        {
            if (!beingBuilt.Add(registration))
            {
                throw new InvalidOperationException(string.Format("Circular dependency while building {0}.", registration));
            }
            object instance;
            List<object> ownedDependencies = new List<object>();
            try
            {
                instance = registration.Creator != null
                    ? registration.Creator()
                    : Construct(registration, factoryArguments, ownedDependencies);
            }
            finally
            {
                beingBuilt.Remove(registration);
            }
            liveComponents[instance] = new LiveComponent(instance, registration, ++sequence, ownedDependencies);
            if (singleton)
            {
                // Callbacks below may fetch the same singleton again.
                registration.Instance = instance;
                registration.HasInstance = true;
            }
            // Policies first: an OnCreateDo action may rely on what a policy gave the component
            // (DemSourcesRegistry needs its settings before its built-in sources are registered).
            foreach (IAfterComponentCreatedPolicy policy in creationPolicies.ToList())
            {
                policy.AfterCreated(instance, registration);
            }
            foreach (Action<object> action in registration.OnCreate.ToList())
            {
                action(instance);
            }
            return instance;
        }

        /// <summary>
        /// Calls the public constructor that can be filled, preferring the one that takes the most
        /// of the given arguments, then the one with the most parameters.
        /// </summary>
        private object Construct(Registration registration, FactoryArguments factoryArguments, List<object> ownedDependencies)
        {
            if (registration.ImplementationType == null)
            {
                Type found = FindImplementation(registration.Services[0]);
                foreach (Type service in registration.Services)
                {
                    CheckImplements(found, service);
                }
                registration.ImplementationType = found;
            }
            Type type = registration.ImplementationType;
            ConstructorInfo best = null;
            Func<object>[] bestPlan = null;
            int bestSupplied = -1;
            List<string> unfillable = new List<string>();
            foreach (ConstructorInfo constructor in type.GetConstructors())
            {
                int supplied;
                string missing;
                Func<object>[] plan = PlanConstructor(constructor, registration, factoryArguments, ownedDependencies, out supplied, out missing);
                if (plan == null)
                {
                    unfillable.Add(missing);
                    continue;
                }
                if (best == null || supplied > bestSupplied
                    || (supplied == bestSupplied && plan.Length > bestPlan.Length))
                {
                    best = constructor;
                    bestPlan = plan;
                    bestSupplied = supplied;
                }
            }
            if (best == null)
            {
                throw new InvalidOperationException(string.Format(
                    "Cannot build {0}: no public constructor can be filled ({1}).",
                    type.FullName, unfillable.Count > 0 ? string.Join("; ", unfillable.ToArray()) : "none is public"));
            }
            object[] values = new object[bestPlan.Length];
            for (int i = 0; i < bestPlan.Length; i++)
            {
                values[i] = bestPlan[i]();
            }
            try
            {
                return best.Invoke(values);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        /// <summary>
        /// For each parameter, where its value comes from: the chest itself, an Arg given by
        /// name, a factory argument (by name, then by type), all registrations for an
        /// IEnumerable&lt;T&gt;, the registered service, or the default value. Null when some
        /// parameter cannot be filled.
        /// </summary>
        private Func<object>[] PlanConstructor(ConstructorInfo constructor, Registration registration, FactoryArguments factoryArguments,
            List<object> ownedDependencies, out int supplied, out string missing)
        {
            ParameterInfo[] parameters = constructor.GetParameters();
            Func<object>[] plan = new Func<object>[parameters.Length];
            bool[] used = factoryArguments != null ? new bool[factoryArguments.Count] : null;
            supplied = 0;
            missing = null;
            for (int i = 0; i < parameters.Length; i++)
            {
                ParameterInfo parameter = parameters[i];
                Type parameterType = parameter.ParameterType;
                object argument;
                int index = -1;
                Type elementType;
                if (IsChestService(parameterType))
                {
                    plan[i] = () => this;
                }
                else if (registration.Args.TryGetValue(parameter.Name, out argument)
                    && (argument == null ? !parameterType.IsValueType : parameterType.IsInstanceOfType(argument)))
                {
                    plan[i] = () => argument;
                    supplied++;
                }
                else if (factoryArguments != null
                    && ((index = factoryArguments.FindByName(parameter.Name, parameterType, used)) >= 0
                        || (index = factoryArguments.FindByType(parameterType, used)) >= 0))
                {
                    used[index] = true;
                    object value = factoryArguments.Values[index];
                    plan[i] = () => value;
                    supplied++;
                }
                else if (IsEnumerableOf(parameterType, out elementType))
                {
                    plan[i] = () => ResolveAll(elementType, ownedDependencies);
                }
                else if (IsRegistered(parameterType))
                {
                    plan[i] = () => Resolve(parameterType, ownedDependencies);
                }
                else if (parameter.HasDefaultValue)
                {
                    object defaultValue = parameter.DefaultValue;
                    plan[i] = () => defaultValue;
                }
                else
                {
                    missing = string.Format("{0}: parameter '{1}' of type {2}", constructor, parameter.Name, parameterType.FullName);
                    return null;
                }
            }
            return plan;
        }

        private static bool IsEnumerableOf(Type type, out Type elementType)
        {
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IEnumerable<>))
            {
                elementType = type.GetGenericArguments()[0];
                return true;
            }
            elementType = null;
            return false;
        }

        #endregion

        #region Destruction

        /// <summary>
        /// Runs the destruction policies and OnDestroyDo actions, disposes the instance and,
        /// unless the whole chest is being disposed, returns what was built for its constructor.
        /// </summary>
        private void Destroy(LiveComponent live, bool returnOwnedDependencies)
        {
            liveComponents.Remove(live.Instance);
            if (live.Registration.HasInstance && ReferenceEquals(live.Registration.Instance, live.Instance))
            {
                live.Registration.Instance = null;
                live.Registration.HasInstance = false;
            }
            foreach (IBeforeComponentDestroyedPolicy policy in destructionPolicies.ToList())
            {
                policy.BeforeDestroyed(live.Instance);
            }
            foreach (Action<object> action in live.Registration.OnDestroy.ToList())
            {
                action(live.Instance);
            }
            IDisposable disposable = live.Instance as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
            if (returnOwnedDependencies)
            {
                foreach (object dependency in live.OwnedDependencies)
                {
                    Return(dependency);
                }
            }
        }

        private void DestroyWithDependents(LiveComponent live)
        {
            LiveComponent current;
            if (!liveComponents.TryGetValue(live.Instance, out current) || current != live)
            {
                return;
            }
            List<object> dependents;
            if (dependentsByDependency.TryGetValue(live.Instance, out dependents))
            {
                dependentsByDependency.Remove(live.Instance);
                foreach (object dependent in dependents)
                {
                    LiveComponent dependentLive;
                    if (liveComponents.TryGetValue(dependent, out dependentLive))
                    {
                        DestroyWithDependents(dependentLive);
                    }
                }
            }
            Destroy(live, false);
        }

        #endregion

        #region Implementation lookup

        private void AddSearchedAssembly(Assembly assembly)
        {
            if (!searchedAssemblies.Contains(assembly))
            {
                searchedAssemblies.Add(assembly);
            }
        }

        /// <summary>
        /// The class to build for a service: the service itself when it is a class that can be
        /// built, else its single implementation in the searched assemblies, or among several the
        /// one named after the interface (IFoo -> Foo).
        /// </summary>
        private Type FindImplementation(Type service)
        {
            if (!service.IsAbstract)
            {
                return service;
            }
            List<Type> candidates = FindImplementations(service);
            if (candidates.Count == 1)
            {
                return candidates[0];
            }
            if (candidates.Count == 0)
            {
                throw new InvalidOperationException(string.Format(
                    "No implementation of {0} was found in the assemblies {1}.",
                    service.FullName, string.Join(", ", SearchedAssembliesFor(service).Select(a => a.GetName().Name).ToArray())));
            }
            string conventionalName = service.IsInterface && service.Name.Length > 1 && service.Name[0] == 'I' && char.IsUpper(service.Name[1])
                ? service.Name.Substring(1)
                : service.Name;
            List<Type> named = candidates.Where(t => t.Name == conventionalName).ToList();
            if (named.Count == 1)
            {
                return named[0];
            }
            throw new InvalidOperationException(string.Format(
                "Several implementations of {0} were found ({1}); register the one to use explicitly.",
                service.FullName, string.Join(", ", candidates.Select(t => t.FullName).ToArray())));
        }

        /// <summary>
        /// Classes with a public constructor that implement the service, from the service's own
        /// assembly, the registered assemblies and the installed extensions' assemblies.
        /// </summary>
        private List<Type> FindImplementations(Type service)
        {
            List<Type> result = new List<Type>();
            foreach (Assembly assembly in SearchedAssembliesFor(service))
            {
                foreach (Type type in TypesOf(assembly))
                {
                    if (type.IsClass && !type.IsAbstract && !type.ContainsGenericParameters
                        && service.IsAssignableFrom(type) && type.GetConstructors().Length > 0)
                    {
                        result.Add(type);
                    }
                }
            }
            return result;
        }

        private List<Assembly> SearchedAssembliesFor(Type service)
        {
            List<Assembly> assemblies = new List<Assembly> { service.Assembly };
            assemblies.AddRange(searchedAssemblies.Where(a => a != service.Assembly));
            return assemblies;
        }

        private Type[] TypesOf(Assembly assembly)
        {
            Type[] types;
            if (!typesByAssembly.TryGetValue(assembly, out types))
            {
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types.Where(t => t != null).ToArray();
                }
                typesByAssembly.Add(assembly, types);
            }
            return types;
        }

        private static void CheckImplements(Type implementationType, Type service)
        {
            if (!service.IsAssignableFrom(implementationType))
            {
                throw new ArgumentException(string.Format("{0} does not implement {1}.", implementationType.FullName, service.FullName));
            }
        }

        #endregion
    }
}
