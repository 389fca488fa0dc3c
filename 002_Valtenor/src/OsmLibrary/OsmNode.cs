namespace Valtenor.OsmLibrary
{
    using System;
    using System.Globalization;

    /// <summary>
    /// An OSM node: a point with longitude (<see cref="X"/>) and latitude (<see cref="Y"/>).
    /// </summary>
    [Serializable]
    public class OsmNode : OsmObjectBase
    {
        private readonly double x;
        private readonly double y;

        /// <summary>
        /// Initializes a new instance of the <see cref="OsmNode"/> class.
        /// </summary>
        /// <param name="objectId">The OSM ID.</param>
        /// <param name="x">The longitude.</param>
        /// <param name="y">The latitude.</param>
        public OsmNode(long objectId, double x, double y)
            : base(objectId)
        {
            this.x = x;
            this.y = y;
        }

        /// <summary>
        /// Gets the longitude.
        /// </summary>
        public double X
        {
            get { return this.x; }
        }

        /// <summary>
        /// Gets the latitude.
        /// </summary>
        public double Y
        {
            get { return this.y; }
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "node {0} ({1}, {2})", this.ObjectId, this.x, this.y);
        }
    }
}
