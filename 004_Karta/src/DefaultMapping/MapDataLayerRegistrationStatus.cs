namespace Karta.DefaultMapping
{
    /// <summary>
    /// A layer's registration state within the map.
    /// </summary>
    public enum MapDataLayerRegistrationStatus
    {
        /// <summary>
        /// New layer - map object doesn't know about its mapping slots yet
        /// </summary>
        New,

        /// <summary>
        /// Map already knows about the layer, but the layer should be re-drawn.
        /// </summary>
        NeedsUpdate,

        /// <summary>
        /// Map already knows about the layer, no update is needed.
        /// </summary>
        UpToDate,
    }
}
