namespace Valtenor.Common.Caching
{
    /// <summary>
    /// A resource (e.g. an icon) identified by its location, with its fetch status and, once fetched, its data.
    /// </summary>
    public class ResourceData
    {
        private readonly ResourceType resourceType;
        private readonly string resourceLocation;

        /// <summary>
        /// Initializes a new instance of the <see cref="ResourceData"/> class.
        /// </summary>
        /// <param name="resourceType">Where the resource comes from.</param>
        /// <param name="resourceLocation">The URL or file path of the resource.</param>
        public ResourceData(ResourceType resourceType, string resourceLocation)
        {
            this.resourceType = resourceType;
            this.resourceLocation = resourceLocation;
            this.Status = ResourceStatus.NotFetched;
        }

        /// <summary>
        /// Gets where the resource comes from.
        /// </summary>
        public ResourceType ResourceType
        {
            get { return this.resourceType; }
        }

        /// <summary>
        /// Gets the URL or file path of the resource.
        /// </summary>
        public string ResourceLocation
        {
            get { return this.resourceLocation; }
        }

        /// <summary>
        /// Gets or sets the fetch status.
        /// </summary>
        public ResourceStatus Status { get; set; }

        /// <summary>
        /// Gets or sets the resource object made from the fetched contents.
        /// </summary>
        public object Data { get; set; }

        /// <inheritdoc/>
        public override string ToString()
        {
            return this.resourceType + ":" + this.resourceLocation + " (" + this.Status + ")";
        }
    }
}
