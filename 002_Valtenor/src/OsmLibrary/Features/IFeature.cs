namespace Valtenor.OsmLibrary.Features
{
    using System;
    using System.Collections.Generic;
    using Valtenor.Geometry;
    using Valtenor.OsmLibrary.Specifications;

    /// <summary>
    /// The elements (points, polylines, polygons) a rendering rule feature found in a data source.
    /// </summary>
    public interface IFeature
    {
        /// <summary>
        /// Gets the feature name (that of its reference).
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the spatial reference system of the element coordinates.
        /// </summary>
        int Srid { get; }

        /// <summary>
        /// Gets the bounds of the feature's elements, in the feature's spatial reference system.
        /// </summary>
        Bounds2 Bounds { get; }

        /// <summary>
        /// Gets the reference (name, types, specification) the feature was found for.
        /// </summary>
        IFeatureReference FeatureReference { get; }

        /// <summary>
        /// Gets a value indicating whether the feature has no elements.
        /// </summary>
        bool IsEmpty { get; }

        /// <summary>
        /// Gets the point elements.
        /// </summary>
        IList<IFeaturePointElement> Points { get; }

        /// <summary>
        /// Gets the polygon elements.
        /// </summary>
        IList<IFeaturePolygonElement> Polygons { get; }

        /// <summary>
        /// Gets a value indicating whether the elements can be split into layers (see <see cref="Split"/>).
        /// </summary>
        bool SupportsElementLayering { get; }

        /// <summary>
        /// Gets the polylines of the feature, built from the segments passing the filter; adjacent
        /// segments are merged where the merge function allows it.
        /// </summary>
        /// <param name="segmentFilterFunc">Selects the segments to use.</param>
        /// <param name="segmentsMergeFunc">Tells whether two adjacent segments may be merged.</param>
        /// <param name="ignoreDirection">If <c>true</c>, segments may be reversed to merge them.</param>
        /// <returns>The polylines.</returns>
        IList<IFeaturePolylineElement> GetPolylines(Func<ITaggedObject, bool> segmentFilterFunc, Func<ITaggedObject, ITaggedObject, bool> segmentsMergeFunc, bool ignoreDirection);

        /// <summary>
        /// Adds the elements of another feature to this one.
        /// </summary>
        /// <param name="feature">The other feature; <c>null</c> adds nothing.</param>
        /// <returns>This feature.</returns>
        IFeature Merge(IFeature feature);

        /// <summary>
        /// Splits the elements into features by the key the function gives each element.
        /// </summary>
        IDictionary<int, IFeature> Split(Func<ITaggedObject, int> splitFunction);

        /// <summary>
        /// Returns a new feature with the elements that match the filter.
        /// </summary>
        IFeature ApplyFilter(ISpatialCondition filter, ISpatialConditionEvaluationContext context);

        /// <summary>
        /// Returns a new feature with the elements that do not match the filter.
        /// </summary>
        IFeature ApplyFilterNegative(ISpatialCondition filter, ISpatialConditionEvaluationContext context);
    }
}
