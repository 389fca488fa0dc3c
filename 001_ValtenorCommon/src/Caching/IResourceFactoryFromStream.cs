namespace Valtenor.Common.Caching
{
    using System.IO;

    /// <summary>
    /// A resource policy that builds the resource object from a stream of the contents.
    /// </summary>
    public interface IResourceFactoryFromStream
    {
        /// <summary>
        /// Builds the resource object and sets <see cref="ResourceData.Data"/> and <see cref="ResourceData.Status"/>.
        /// </summary>
        /// <param name="resourceData">The resource.</param>
        /// <param name="stream">The contents; it is closed by the caller after the call.</param>
        void CreateResourceFromStream(ResourceData resourceData, Stream stream);
    }
}
