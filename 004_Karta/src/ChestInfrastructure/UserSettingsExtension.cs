/*
 * Connects a user-settings service to the chest. Initialize registers the settings implementation
 * type and any queued provider types. The policy callbacks then hand settings to each created
 * IUserSettingsConsumer and collect them back before that consumer is destroyed. The settings
 * lease and schema builder are fetched lazily on the first consumer and shared after that. Dispose
 * persists the settings and releases the lease.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using Valtenor.Common.Props;
using log4net;
using TreasureChest;
using TreasureChest.Policies;

namespace Karta.ChestInfrastructure {
	public class UserSettingsExtension : ChestExtensionBase, IAfterComponentCreatedPolicy, IGlobalChestPolicy, IMultipleInstancePolicy,
		IBeforeComponentDestroyedPolicy, IDisposable {
		private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		private bool disposed;
		private readonly Type userSettingsType;

		private Lease<IUserSettings> userSettingsLease;
		private PropertiesSchemaBuilder userSettingsBuilder;

		private HashSet<Type> providerTypes = new HashSet<Type>();

		public UserSettingsExtension(Type userSettingsType) {
			this.userSettingsType = userSettingsType;
		}

		/// <summary>
		/// Providers are only collected here, so call this before Initialize, which reads the set
		/// once; the HashSet keeps a type added twice only once.
		/// </summary>
		public UserSettingsExtension RegisterSettingsProvider<TProvider>() where TProvider : IUserSettingsProvider {
			providerTypes.Add(typeof (TProvider));
			return this;
		}

		public override void Initialize(IChestMaster chest) {
			base.Initialize(chest);
			chest.AssertExtensionIsInstalled<TypeHandlersExtension>();

			// The settings implementation is told to persist itself when the chest destroys it.
			chest.AddFactory<ITypeHandlersFactory>()
				.Add<ITypeHandlersRegistry>()
				.AddCustom.Service<IUserSettings>().ImplementedBy(userSettingsType).
				OnDestroyDo(x => x.PersistSettings()).Done
				.Done();

			foreach (Type providerType in providerTypes) {
				Chest.Add(typeof (IUserSettingsProvider), providerType);
			}
		}

		[SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily")]
		public void AfterCreated(object instance, IRegistrationHandler registrationHandler) {
			if (instance is IUserSettingsConsumer) {
				if (log.IsDebugEnabled) log.DebugFormat("Consuming user settings for {0}", instance.GetType().FullName);

				// The builder must be read first, because its getter is what fetches
				// userSettingsLease, which stays null until then.
				var settingsBuilder = UserSettingsBuilder;
				var settingsInstance = userSettingsLease.Instance;
				Chest.RegisterDependency(settingsInstance, instance);
				((IUserSettingsConsumer)instance).ConsumeSettings(settingsBuilder, settingsInstance);
			}
		}

		[SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily")]
		public void BeforeDestroyed(object instance) {
			// This relies on the lease fetched by an earlier AfterCreated for a consumer.
			if (instance is IUserSettingsConsumer) {
				if (log.IsDebugEnabled) log.DebugFormat("Persisting user settings for {0}", instance.GetType().FullName);

				((IUserSettingsConsumer)instance).PersistSettings(userSettingsLease.Instance);
			}
		}

		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing) {
			// The disposed flag makes any second call do nothing.
			if (!disposed) {
				if (disposing) {
					if (userSettingsBuilder != null) userSettingsBuilder.Dispose();
					if (userSettingsLease != null) {
						// Settings are persisted while the lease is still held, then the lease is
						// released.
						userSettingsLease.Instance.PersistSettings();
						userSettingsLease.Dispose();
					}
				}

				disposed = true;
			}
		}

		private PropertiesSchemaBuilder UserSettingsBuilder {
			get {
				// Lease and builder are created together on first access and reused for every
				// later consumer.
				if (userSettingsBuilder == null) {
					userSettingsLease = Chest.Fetch<IUserSettings>();
					userSettingsBuilder = new PropertiesSchemaBuilder(userSettingsLease.Instance.Schema);
				}
				
				return userSettingsBuilder;
			}
		}
	}
}
