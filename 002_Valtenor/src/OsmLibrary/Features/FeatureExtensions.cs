namespace Valtenor.OsmLibrary.Features
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Shorthands for <see cref="IFeature"/>.
    /// </summary>
    public static class FeatureExtensions
    {
        /// <summary>
        /// Gets the polylines of the feature, merging segments only in their own direction.
        /// </summary>
        public static IList<IFeaturePolylineElement> GetPolylines(this IFeature feature, Func<ITaggedObject, bool> segmentFilterFunc, Func<ITaggedObject, ITaggedObject, bool> segmentsMergeFunc)
        {
            if (feature == null)
            {
                throw new ArgumentNullException("feature");
            }

            return feature.GetPolylines(segmentFilterFunc, segmentsMergeFunc, false);
        }
    }
}
