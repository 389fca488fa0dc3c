namespace Valtenor.OsmLibrary.Features
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// A feature holding ready-made elements, not tied to a feature reference (for example
    /// generated coastline polygons).
    /// </summary>
    public class SimpleFeature : FeatureBase
    {
        private readonly int srid;

        /// <summary>
        /// Initializes a new instance of the <see cref="SimpleFeature"/> class.
        /// </summary>
        /// <param name="srid">The spatial reference system of the coordinates.</param>
        public SimpleFeature(int srid)
        {
            this.srid = srid;
        }

        /// <inheritdoc />
        public override string Name
        {
            get { return null; }
        }

        /// <inheritdoc />
        public override int Srid
        {
            get { return this.srid; }
        }

        /// <inheritdoc />
        public override IFeatureReference FeatureReference
        {
            get { return null; }
        }

        /// <inheritdoc />
        public override bool SupportsElementLayering
        {
            get { return false; }
        }

        /// <summary>
        /// Returns the polylines passing the filter; they are never merged.
        /// </summary>
        public override IList<IFeaturePolylineElement> GetPolylines(Func<ITaggedObject, bool> segmentFilterFunc, Func<ITaggedObject, ITaggedObject, bool> segmentsMergeFunc, bool ignoreDirection)
        {
            return this.ReadyPolylines.Where(p => segmentFilterFunc(p)).ToList();
        }

        /// <inheritdoc />
        protected override FeatureBase CreateEmpty()
        {
            return new SimpleFeature(this.srid);
        }
    }
}
