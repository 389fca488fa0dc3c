/*
 * Holds resources in a dictionary keyed by string; every read and write locks on the dictionary
 * itself, so one thread's Set never overlaps another thread's lookup.
 */
namespace Valtenor.Common.Caching
{
    using System.Collections.Generic;
    using System.Globalization;

    /// <summary>
    /// <see cref="IMemoryCache"/> in a dictionary; safe to use from several threads.
    /// </summary>
    public class MemoryCache : IMemoryCache
    {
        private readonly Dictionary<string, ResourceData> entries = new Dictionary<string, ResourceData>();

        /// <inheritdoc/>
        public bool IsCached(string key)
        {
            lock (this.entries)
            {
                return this.entries.ContainsKey(key);
            }
        }

        /// <inheritdoc/>
        public ResourceData Get(string key)
        {
            lock (this.entries)
            {
                ResourceData resourceData;
                // A missing key throws rather than returning null; no member removes entries, so a
                // key IsCached reported stays present, though Set may have replaced its value
                // meanwhile.
                if (!this.entries.TryGetValue(key, out resourceData))
                {
                    throw new KeyNotFoundException(string.Format(CultureInfo.InvariantCulture, "No resource is cached under key '{0}'.", key));
                }

                return resourceData;
            }
        }

        /// <inheritdoc/>
        public void Set(string key, ResourceData resourceData)
        {
            lock (this.entries)
            {
                // Indexer assignment adds or overwrites, so a repeated key keeps only the last
                // resource.
                this.entries[key] = resourceData;
            }
        }
    }
}
