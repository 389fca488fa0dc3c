/*
 * Sets the resource policy for icon images. Icons are cached both on disk and in memory, downloads
 * time out after ten seconds, and each icon's cache location comes from its resource location.
 * Cached files are loaded as System.Drawing images. PreCheckResourceData marks any location ending
 * in .svg as failed.
 */
using System;
using System.Linq;
using System.IO;
using System.Drawing;
using Valtenor.Common.Caching;

namespace Karta.Painting.Cairo
{
    public partial class CairoImageIconResourcePolicy : IResourcePolicy, IResourceFactoryFromStream 
    {
        #region IResourcePolicy Members
        
        public bool UseDiskCache
        {
            get { return true; }
        }

        public bool UseMemoryCache
        {
            get { return true; }
        }

        public TimeSpan WebDownloadTimeout
        {
            get { return TimeSpan.FromSeconds(10); }
        }

        /// <summary>
        /// Only the file name part of the location is kept, so same-named icons from different
        /// directories share one disk cache file under Images.
        /// </summary>
        public string ConstructDiskCachePath(ResourceData resourceData)
        {
            // Note that we allow using images from another subdirs
            return Path.Combine("Images", Path.GetFileName(resourceData.ResourceLocation));
        }

        /// <summary>
        /// The key uses the full location, unlike the disk path, so same-named icons from different
        /// directories stay separate in memory.
        /// </summary>
        public string ConstructMemoryCacheKey(ResourceData resourceData)
        {
            return "CairoIcon:" + resourceData.ResourceLocation;
        }

        #endregion

        #region IResourceFactory Members

        public void LoadFromDiskCache(ResourceData resourceData, IDiskCache cache)
        {
            string diskCachePath = ConstructDiskCachePath(resourceData);
            string fullDiskCachePath = cache.GetFullFilePath(diskCachePath);
            // Image.FromFile throws if the file is missing or is not a readable image, and then
            // Status is not set to Ok.
            resourceData.Data = Image.FromFile(fullDiskCachePath);
            resourceData.Status = ResourceStatus.Ok;
        }

        public void PreCheckResourceData(ResourceData resourceData)
        {
            // We don't support drawing SVG icons, so if the URL points to SVG file, we immediatedly
            // set the resource to an invalid state.
            if (resourceData.ResourceLocation.EndsWith(".svg", StringComparison.OrdinalIgnoreCase))
            {
                resourceData.Status = ResourceStatus.ErrorDownloadingContents;
            }
        }

        #endregion
    }
}
