/*
 * Creates web map providers by registered name from the chest container. Each registration adds a
 * transient mapping and records the name's type, and providers are returned to the chest when
 * destroyed.
 */
using System;
using System.Collections.Generic;
using Karta.DataSources.WebMaps.Providers;
using TreasureChest;
using log4net;
using System.Diagnostics.CodeAnalysis;


namespace Karta.DataSources.WebMaps {
	public class WebMapProviderFactory : IWebMapProviderFactory {
		private readonly IChestMaster chest;

		Dictionary<String, Type> providersByNames = new Dictionary<String, Type>();


		public WebMapProviderFactory(IChestMaster chest) {
			this.chest = chest;
		}


		public MapnikWebMapProvider CreateMapnikWebMapProvider() {
			return chest.Fetch<MapnikWebMapProvider>();
		}

		public IWebMapProvider CreateWebMapProvider(String name) {
			// An unregistered name makes the dictionary indexer throw KeyNotFoundException, so
			// call HasMapProvider first.
			var type = providersByNames[name];
			var lease = chest.Fetch(type);
			return (IWebMapProvider)lease.Instance;
		}

		public void DestroyWebMapProvider(IWebMapProvider provider) {
			chest.Return(provider);
		}

		public bool HasMapProvider(String name) {
			return providersByNames.ContainsKey(name);
		}

		public IEnumerable<String> ListMapProviders() {
			return providersByNames.Keys;
		}

		public void RegisterWebMapProvider<T>(string name) where T : class, IWebMapProvider {
			chest.AddTransient<IWebMapProvider, T, T>();
			// Dictionary.Add throws ArgumentException for a name already registered, after the
			// chest registration above has been added.
			providersByNames.Add(name, typeof (T));
		}
	}
}
