namespace Valtenor.OsmLibrary
{
    using System;
    using Valtenor.Geometry;

    /// <summary>
    /// A bounding box stored with OSM data (the "bounds"/"bound" element of an OSM file) and the
    /// name of whoever produced it.
    /// </summary>
    [Serializable]
    public class OsmBoundingBox
    {
        private readonly Bounds2 bounds;
        private readonly string origin;

        /// <summary>
        /// Initializes a new instance of the <see cref="OsmBoundingBox"/> class.
        /// </summary>
        /// <param name="bounds">The bounds (X = longitude, Y = latitude).</param>
        /// <param name="origin">The origin (producer) of the box; may be <c>null</c>.</param>
        public OsmBoundingBox(Bounds2 bounds, string origin)
        {
            if (bounds == null)
            {
                throw new ArgumentNullException("bounds");
            }

            this.bounds = bounds;
            this.origin = origin;
        }

        /// <summary>
        /// Gets the bounds.
        /// </summary>
        public Bounds2 Bounds
        {
            get { return this.bounds; }
        }

        /// <summary>
        /// Gets the origin.
        /// </summary>
        public string Origin
        {
            get { return this.origin; }
        }
    }
}
