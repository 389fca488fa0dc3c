using System.Collections.Generic;
using Valtenor.Geometry;
using Valtenor.SpatialReferencing.Transformations;

namespace Valtenor.SpatialReferencing
{
    /// <summary>
    /// Returns the transformation registered for a pair of SRIDs, or else builds a general
    /// Proj4-style one from the registry's definitions of both systems and keeps it for later.
    /// </summary>
    public class SrsTransformationService : ISrsTransformationService
    {
        private readonly ISrsRegistry srsRegistry;
        private readonly Dictionary<KeyValuePair<int, int>, ISrsTransformation> transformations = new Dictionary<KeyValuePair<int, int>, ISrsTransformation>();
        private readonly object syncRoot = new object();

        public SrsTransformationService(ISrsRegistry srsRegistry)
        {
            this.srsRegistry = srsRegistry;
        }

        /// <exception cref="KeyNotFoundException">One of the SRIDs is not in the registry and no
        /// transformation was registered for the pair.</exception>
        public ISrsTransformation GetTransformation(int fromSrid, int toSrid)
        {
            KeyValuePair<int, int> key = new KeyValuePair<int, int>(fromSrid, toSrid);
            lock (syncRoot)
            {
                ISrsTransformation transformation;
                if (!transformations.TryGetValue(key, out transformation))
                {
                    transformation = new Proj4SrsTransformation(srsRegistry.GetSrsBySrid(fromSrid), srsRegistry.GetSrsBySrid(toSrid));
                    transformations.Add(key, transformation);
                }
                return transformation;
            }
        }

        /// <summary>
        /// Replaces any transformation already known for the pair.
        /// </summary>
        public void RegisterTransformation(ISrsTransformation transformation, int fromSrid, int toSrid)
        {
            lock (syncRoot)
            {
                transformations[new KeyValuePair<int, int>(fromSrid, toSrid)] = transformation;
            }
        }

        public BoundingBox TransformBbox(BoundingBox bbox, int toSrid)
        {
            if (bbox.Srid == toSrid)
            {
                return bbox;
            }
            Bounds2 bounds = GetTransformation(bbox.Srid, toSrid).Transform(bbox.Bounds);
            return new BoundingBox(toSrid, bounds);
        }
    }
}
