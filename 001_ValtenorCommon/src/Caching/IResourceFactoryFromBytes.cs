namespace Valtenor.Common.Caching
{
    /// <summary>
    /// A resource policy that builds the resource object from the whole contents as bytes.
    /// </summary>
    public interface IResourceFactoryFromBytes
    {
        /// <summary>
        /// Builds the resource object and sets <see cref="ResourceData.Data"/> and <see cref="ResourceData.Status"/>.
        /// </summary>
        /// <param name="resourceData">The resource.</param>
        /// <param name="bytes">The contents.</param>
        void CreateResourceFromBytes(ResourceData resourceData, byte[] bytes);
    }
}
