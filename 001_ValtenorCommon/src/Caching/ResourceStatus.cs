namespace Valtenor.Common.Caching
{
    /// <summary>
    /// State of a resource being fetched.
    /// </summary>
    public enum ResourceStatus
    {
        /// <summary>
        /// Not fetched yet.
        /// </summary>
        NotFetched,

        /// <summary>
        /// Fetched; the data is available.
        /// </summary>
        Ok,

        /// <summary>
        /// The resource does not exist or cannot be decoded.
        /// </summary>
        NotFound,

        /// <summary>
        /// The resource could not be read or downloaded.
        /// </summary>
        NoResourceError,

        /// <summary>
        /// Downloading the contents failed.
        /// </summary>
        ErrorDownloadingContents,
    }
}
