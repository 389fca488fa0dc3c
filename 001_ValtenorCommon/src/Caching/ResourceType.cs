namespace Valtenor.Common.Caching
{
    /// <summary>
    /// Where a resource comes from.
    /// </summary>
    public enum ResourceType
    {
        /// <summary>
        /// A web address.
        /// </summary>
        Web,

        /// <summary>
        /// A local file.
        /// </summary>
        File,
    }
}
