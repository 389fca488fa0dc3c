namespace Karta.Plugins
{
    /// <summary>
    /// How errors in coastline processing are handled.
    /// </summary>
    public enum CoastlinesProcessingMode
    {
        /// <summary>
        /// Ignore any errors in coastlines/islands processing
        /// </summary>
        Ignore,

        /// <summary>
        /// Process all, use last polygon if there is an error.
        /// </summary>
        Loose,

        /// <summary>
        /// Process only areas with valid coastlines.
        /// </summary>
        Strict,
    }
}
