using System;
using System.Drawing;
using System.IO;
using Valtenor.Common.Caching;

namespace Karta.Painting.Cairo
{
    /// <summary>
    /// The part of the policy that creates icon images from fetched data and stores them in the
    /// disk cache.
    /// </summary>
    public partial class CairoImageIconResourcePolicy
    {
        #region IResourceFactoryFromStream Members

        /// <summary>
        /// Data that is not an image leaves the resource marked as not found.
        /// </summary>
        public void CreateResourceFromStream(ResourceData resourceData, Stream stream)
        {
            try
            {
                // The image is copied so it does not depend on the stream after this call.
                using (Image image = Image.FromStream(stream))
                {
                    resourceData.Data = new Bitmap(image);
                }
                resourceData.Status = ResourceStatus.Ok;
            }
            catch (ArgumentException)
            {
                resourceData.Status = ResourceStatus.NotFound;
            }
        }

        #endregion

        #region IResourcePolicy Members

        /// <summary>
        /// Only a resource marked as OK holds an image that can be saved.
        /// </summary>
        public string SaveToDiskCache(ResourceData resourceData, IDiskCache cache)
        {
            if (resourceData.Status != ResourceStatus.Ok)
            {
                throw new InvalidOperationException("The resource is not marked as OK and thus cannot be saved to the disk cache");
            }
            string diskCachePath = ConstructDiskCachePath(resourceData);
            cache.EnsureDirectoryPathExists(diskCachePath, true);
            string fullDiskCachePath = cache.GetFullFilePath(diskCachePath);
            ((Image)resourceData.Data).Save(fullDiskCachePath);
            return fullDiskCachePath;
        }

        #endregion
    }
}
