/*
 * Resolves image icon locations into web or file resources, caches them in memory per thread and
 * on disk under an "Images" folder, and builds icons from raw bytes. CreateResourceData classifies
 * a location, and PreCheckResourceData rejects SVG paths by marking them not found. Bytes, such as
 * those LoadFromDiskCache reads, go through CreateResourceFromBytes, which wraps them in a
 * GdiImageIcon and sets the status. SaveToDiskCache requires an Ok status and writes the decoded
 * image to the same path LoadFromDiskCache reads.
 */
using System;
using System.Drawing;
using System.IO;
using System.Threading;
using Valtenor.Common;
using Valtenor.Common.Caching;
using Valtenor.Common.FileSystem;

namespace Karta.Painting.Gdi {
	public class GdiImageIconResourcePolicy : IResourcePolicy, IResourceFactoryFromBytes {
		public GdiImageIconResourcePolicy(IApplicationInfo applicationInfo, IFileSystem fileSystem) {
			this.applicationInfo = applicationInfo;
			this.fileSystem = fileSystem;
		}

		public bool UseDiskCache {
			get { return true; }
		}

		public bool UseMemoryCache {
			get { return true; }
		}

		public TimeSpan WebDownloadTimeout {
			get { return TimeSpan.FromSeconds(10); }
		}

		/// <summary>
		/// Only the file name of the location is kept, so "a/x.png" and "b/x.png" both map to
		/// Images/x.png and share one cache file.
		/// </summary>
		public string ConstructDiskCachePath(ResourceData resourceData) {
			var relative = "Images";
			var fileName = Path.GetFileName(resourceData.ResourceLocation);
			var diskFilename = Path.Combine(relative, fileName);
			return diskFilename;
		}

		/// <summary>
		/// The managed thread id is part of the key, so each thread gets its own memory cache entry
		/// for the same location.
		/// </summary>
		public string ConstructMemoryCacheKey(ResourceData resourceData) {
			var threadId = Thread.CurrentThread.ManagedThreadId;
			var key = "GdiIcon_{0}:{1}".Fmt(threadId, resourceData.ResourceLocation);
			return key;
		}

		public ResourceData CreateResourceData(string location) {
			Uri uri;
			// Absolute URIs that are not file URIs, such as http addresses, count as web
			// resources; anything else is treated as a file path.
			if (Uri.TryCreate(location, UriKind.Absolute, out uri) && !uri.IsFile) {
				return new ResourceData(ResourceType.Web, location);
			}
			else {
				// A relative path is resolved through the application info, which receives the
				// location itself.
				if (!Path.IsPathRooted(location)) {
                    var appDirectory = applicationInfo.GetAppDirectoryPath(location);
					return new ResourceData(ResourceType.File, appDirectory);
				}
				else {
					return new ResourceData(ResourceType.File, location);
				}
			}
		}

		public void CreateResourceFromBytes(ResourceData resourceData, byte[] bytes) {
			// The stream is not disposed here but handed to the icon with the image, because a
			// GDI+ image loaded from a stream needs that stream to stay open.
			var stream = new MemoryStream(bytes);
			try {
				resourceData.Data = new GdiImageIcon(resourceData.ResourceLocation, Image.FromStream(stream), stream, bytes, true);
				resourceData.Status = ResourceStatus.Ok;
			}
			catch (ArgumentException) {
				resourceData.Status = ResourceStatus.NotFound;
			}
		}


		public void LoadFromDiskCache(ResourceData resourceData, IDiskCache cache) {
			var diskFilename = ConstructDiskCachePath(resourceData);
			var absolutePath = cache.GetFullFilePath(diskFilename);
			var bytes = fileSystem.ReadFileAsBytes(absolutePath);
			CreateResourceFromBytes(resourceData, bytes);
		}

		public void PreCheckResourceData(ResourceData resourceData) {
			// The extension check ignores case, so ".SVG" is rejected as well.
			if (resourceData.ResourceLocation.EndsWith(".svg", StringComparison.OrdinalIgnoreCase)) {
				resourceData.Status = ResourceStatus.NotFound;
			}
		}

		public string SaveToDiskCache(ResourceData resourceData, IDiskCache cache) {
			if (resourceData.Status != ResourceStatus.Ok) {
				throw new InvalidOperationException("The resource is not marked as OK and thus cannot be saved to the disk cache");
			}
			var image = (IGdiImageIcon)resourceData.Data;
			var diskFilename = ConstructDiskCachePath(resourceData);
			// The directory under the cache is created before the image is saved into it.
			cache.EnsureDirectoryPathExists(diskFilename, true);
			var absolutePath = cache.GetFullFilePath(diskFilename);
			image.IconImage.Save(absolutePath);
			return absolutePath;
		}

		private readonly IApplicationInfo applicationInfo;
		private readonly IFileSystem fileSystem;
	}
}
