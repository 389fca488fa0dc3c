namespace Karta.Infrastructure
{
	using System;
	using System.IO;
	using System.Net;
	using Valtenor.Common.Caching;
	using Valtenor.Common.FileSystem;
	using Valtenor.Common.Misc;
	using Valtenor.Common.Web;
	using log4net;

	/// <summary>
	/// Loads resources through the memory cache, then the disk cache (web only), then a direct
	/// download or file read, as the resource policy decides.
	/// </summary>
	public class DefaultResourceFetcher : IResourceFetcher
	{
		private static readonly ILog log = LogManager.GetLogger(typeof(DefaultResourceFetcher));
		private readonly IMemoryCache memoryCache;
		private readonly IDiskCache diskCache;
		private readonly IFileSystem fileSystem;
		private readonly IWebClientFactory webClientFactory;

		public DefaultResourceFetcher(
			IMemoryCache memoryCache,
			IDiskCache diskCache,
			IFileSystem fileSystem,
			IWebClientFactory webClientFactory)
		{
			this.memoryCache = memoryCache;
			this.diskCache = diskCache;
			this.fileSystem = fileSystem;
			this.webClientFactory = webClientFactory;
		}

		/// <summary>
		/// Returns null rather than throwing when the final status is not Ok. The cast throws if
		/// the policy produced data of a different type than TResource.
		/// </summary>
		public TResource FetchResource<TResource>(ResourceData resourceData, IResourcePolicy resourcePolicy) where TResource : class
		{
			TResource resource = null;

			// first let the caching policy do its preliminary checks
			resourcePolicy.PreCheckResourceData(resourceData);

			// then handle all the supported resource types
			if (resourceData.ResourceType == ResourceType.Web)
			{
				// resourceData is passed by ref because a memory cache hit swaps in the cached
				// instance for the caller's one.
				FetchWebResource(ref resourceData, resourcePolicy);
			}
			else if (resourceData.ResourceType == ResourceType.File)
			{
				FetchFileResource(ref resourceData, resourcePolicy);
			}
			else
			{
				throw new NotSupportedException();
			}

			if (resourceData.Status == ResourceStatus.Ok)
			{
				resource = (TResource) resourceData.Data;
			}

			return resource;
		}

		private void FetchWebResource(ref ResourceData resourceData, IResourcePolicy resourcePolicy)
		{
			string memCacheResourceKey = null;
			// The memory cache key is computed once here and reused below for the disk hit and the
			// final stores.
			if (FetchFromMemoryCacheIfPossible(ref resourceData, resourcePolicy, ref memCacheResourceKey)) return;

			string diskCachePath = null;
			if (FetchFromDiskCacheIfPossible(resourceData, resourcePolicy, memCacheResourceKey, ref diskCachePath)) return;

			// if resource not cached, download it now

			try
			{
				DownloadResourceData(resourceData, resourcePolicy);
			}
			catch (WebException ex)
			{
				log.WarnFormat("Cannot download resource '{0}': {1}", resourceData.ResourceLocation, ex);

				// A failed download is marked as an error and never goes to the disk cache. With
				// memory caching it is kept there as an error entry, so later requests for the same
				// key get the error without downloading again.
				resourceData.Status = ResourceStatus.NoResourceError;
				if (resourcePolicy.UseMemoryCache)
				{
					this.memoryCache.Set(memCacheResourceKey, resourceData);
				}
				return;
			}

			// now that we have the data, store it according to the caching policy

			if (resourcePolicy.UseDiskCache)
			{
				resourcePolicy.SaveToDiskCache(resourceData, diskCache);
			}

			if (resourcePolicy.UseMemoryCache)
			{
				this.memoryCache.Set(memCacheResourceKey, resourceData);
			}
		}

		private void DownloadResourceData(ResourceData resourceData, IResourcePolicy resourcePolicy)
		{
			var resourceLocationUri = new Uri(resourceData.ResourceLocation);

			// Byte factories are checked before stream factories for web downloads, while the file
			// path checks stream first; a policy with both gets bytes here.
			if (resourcePolicy is IResourceFactoryFromBytes)
			{
				// The lease hands the web client back to its factory when disposed, including when
				// the download throws.
				using (var dispWc = new FactoryLease<IWebClient>(this.webClientFactory.CreateWebClient(), this.webClientFactory))
				{
					// download the data as a byte array
					byte[] dataBytes = dispWc.Obj.DownloadData(resourceLocationUri, resourcePolicy.WebDownloadTimeout);
					(resourcePolicy as IResourceFactoryFromBytes).CreateResourceFromBytes(resourceData, dataBytes);
				}
			}
			else if (resourcePolicy is IResourceFactoryFromStream)
			{
				using (var dispWc = new FactoryLease<IWebClient>(this.webClientFactory.CreateWebClient(), this.webClientFactory))
				{
					// download the data as stream
// ReSharper disable AccessToDisposedClosure
					dispWc.Obj.DownloadData(resourceLocationUri, resourcePolicy.WebDownloadTimeout, s => ((IResourceFactoryFromStream) resourcePolicy).CreateResourceFromStream(resourceData, s));
// ReSharper restore AccessToDisposedClosure
				}
			}
			else
			{
				throw new NotSupportedException("The provided caching policy does not support any of the available resource creator interfaces.");
			}
		}

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily")]
		private void FetchFileResource(ref ResourceData resourceData, IResourcePolicy resourcePolicy)
		{
			string memCacheResourceKey = null;
			if (FetchFromMemoryCacheIfPossible(ref resourceData, resourcePolicy, ref memCacheResourceKey)) return;

			// if not cached -- model resources cannot be cached in the disk cache, so we just load the data directly

			try
			{
				if (resourcePolicy is IResourceFactoryFromStream)
				{
					// FileShare.Read lets other readers open the same file while the resource is
					// being built.
					using (
						Stream s = File.Open(resourceData.ResourceLocation, FileMode.Open, FileAccess.Read, FileShare.Read))
					{
						(resourcePolicy as IResourceFactoryFromStream).CreateResourceFromStream(resourceData, s);
					}
				}
				else if (resourcePolicy is IResourceFactoryFromBytes)
				{
					var data = this.fileSystem.ReadFileAsBytes(resourceData.ResourceLocation);
					(resourcePolicy as IResourceFactoryFromBytes).CreateResourceFromBytes(resourceData, data);
				}
				else
				{
					throw new NotSupportedException(
						"The provided caching policy does not support any of the available resource creator interfaces.");
				}
			}
			catch (IOException ex)
			{
				log.WarnFormat("Cannot load resource from file '{0}': {1}", resourceData.ResourceLocation, ex);

				// resource not available
				resourceData.Status = ResourceStatus.NoResourceError;
			}
			catch (UnauthorizedAccessException ex)
			{
				log.WarnFormat("Cannot load resource from file '{0}': {1}", resourceData.ResourceLocation, ex);

				resourceData.Status = ResourceStatus.NoResourceError;
			}

			if (resourcePolicy.UseMemoryCache)
			{
				this.memoryCache.Set(memCacheResourceKey, resourceData);
			}
		}

		/// <summary>
		/// Returns true and replaces resourceData with the cached entry on a hit; the key is only
		/// computed when still null, so callers can pass it back in.
		/// </summary>
		private bool FetchFromMemoryCacheIfPossible(ref ResourceData resourceData, IResourcePolicy resourcePolicy, ref string memCacheResourceKey)
		{
			if (resourcePolicy.UseMemoryCache)
			{
				// check if we have a resource in the memory cache
				if (memCacheResourceKey == null)
				{
					memCacheResourceKey = resourcePolicy.ConstructMemoryCacheKey(resourceData);
				}

				if (this.memoryCache.IsCached(memCacheResourceKey))
				{
					resourceData = this.memoryCache.Get(memCacheResourceKey);
					return true;
				}
			}

			return false;
		}

		private bool FetchFromDiskCacheIfPossible(ResourceData resourceData, IResourcePolicy resourcePolicy, string memCacheResourceKey, ref string diskCachePath)
		{
			if (resourcePolicy.UseDiskCache)
			{
				// check if the resource is in the disk cache
				if (diskCachePath == null)
				{
					diskCachePath = resourcePolicy.ConstructDiskCachePath(resourceData);
				}

				// A disk hit also fills the memory cache, so the next request for the same key is
				// served from memory.
				if (this.diskCache.IsCached(diskCachePath))
				{
					resourcePolicy.LoadFromDiskCache(resourceData, diskCache);
					if (resourcePolicy.UseMemoryCache)
					{
						this.memoryCache.Set(memCacheResourceKey, resourceData);
					}

					return true;
				}
			}

			return false;
		}
	}
}
