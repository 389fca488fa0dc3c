/*
 * Answers feature queries against one GPX file by walking the query's specification tree.
 * Composite specifications are resolved child by child and merged into one feature. Plain
 * specifications pick tracks, routes or waypoints by target name and keep those whose condition
 * matches. An optional child specification on a track or route narrows the result to matching
 * points inside those polylines. Unknown targets yield null, and specification shapes it cannot
 * handle raise NotSupportedException.
 */
using Valtenor.GpsLibrary.Gpx;
using Valtenor.OsmLibrary;
using Valtenor.OsmLibrary.Features;
using Valtenor.OsmLibrary.Specifications;

namespace Karta.DataSources.Gpx
{
    public class GpxFeatureQueryExecutor : IFeatureQueryExecutor
    {
        /// <summary>
        /// Target names are compared against Specification.Target; TargetPoint is accepted only as
        /// the target of a child specification under a track or route.
        /// </summary>
        public const string TargetTrack = "gpstrack";
        public const string TargetRoute = "gpsroute";
        public const string TargetWaypoint = "gpswaypoint";
        public const string TargetPoint = "gpspoint";

        readonly GpxFile gpxFile;

        public GpxFeatureQueryExecutor (GpxFile gpxFile)
        {
            this.gpxFile = gpxFile;
        }

        public IFeature FindFeature (FeatureQuery query, ISpatialConditionEvaluationContext spatialConditionEvaluationContext)
        {
	    // Evaluation starts from the specification attached to the query's feature reference, and
	    // that reference is handed on so every found feature carries it.
	    return FetchFeatureFromSpecification (query, query.FeatureReference.Specification, spatialConditionEvaluationContext);
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily")]
        private IFeature FetchFeatureFromSpecification (FeatureQuery query, ISpatialSpecification specification, ISpatialConditionEvaluationContext spatialConditionEvaluationContext)
        {
            // Stays null for a composite with no children, and for a plain specification whose
            // target is not one of the three handled ones.
            IFeature feature = null;

            var specificationType = specification as CompositeSpecification;
            if (specificationType != null) {
                var compositeSpecification = specificationType;
                foreach (ISpatialSpecification childSpecification in compositeSpecification.Specifications) {
                    IFeature childFeature = FetchFeatureFromSpecification (query, childSpecification, spatialConditionEvaluationContext);
                    // The first child result becomes the accumulator and every later child result
                    // is merged into it. A composite of a track query and a waypoint query
                    // therefore yields one feature holding both the matched tracks and the matched
                    // waypoints.
                    if (feature != null) {
                        feature.Merge (childFeature);
                    }
                    else {
                        feature = childFeature;
                    }
                }
            }
            else if (specification is Specification) {
                var simpleSpecification = (Specification)specification;
                feature = FetchFeatureFromSimpleSpecificationAndData (query, simpleSpecification, spatialConditionEvaluationContext);
            }
            else {
                // Any specification that is neither a CompositeSpecification nor a Specification
                // is rejected.
                throw new System.NotSupportedException();
            }

            return feature;
        }

        private IFeature FetchFeatureFromSimpleSpecificationAndData (FeatureQuery query, Specification specification, ISpatialConditionEvaluationContext spatialConditionEvaluationContext)
        {
            IFeature feature;
            switch (specification.Target) {
            case TargetTrack:
                feature = FindTracks (specification.Condition, query.FeatureReference, spatialConditionEvaluationContext);
                break;
            case TargetRoute:
                feature = FindRoutes (specification.Condition, query.FeatureReference, spatialConditionEvaluationContext);
                break;
            case TargetWaypoint:
                feature = FindWaypoints (specification.Condition, query.FeatureReference, spatialConditionEvaluationContext);
                break;
            default:
                // Unknown targets, including gpspoint at top level, return null instead of an
                // empty feature, before any child specification is looked at.
                return null;
            }

            // When a child specification is present, the polyline result is replaced by a feature
            // holding only the matched points; the child must target gpspoint or leave its target
            // unset.
            if (specification.ChildSpecification != null) {
                var childSpecification = (Specification)specification.ChildSpecification;
                switch (specification.Target) {
                case TargetTrack:
                    if (childSpecification.Target == TargetPoint || !childSpecification.IsTargetSpecified) {
                        return FilterByTrackPoints (feature, childSpecification, spatialConditionEvaluationContext);
                    }
                    throw new System.NotSupportedException();
                case TargetRoute:
                    if (childSpecification.Target == TargetPoint || !childSpecification.IsTargetSpecified) {
                        return FilterByRoutePoints (feature, childSpecification, spatialConditionEvaluationContext);
                    }
                    throw new System.NotSupportedException();
                case TargetWaypoint:
                    // Waypoint results cannot be narrowed by a child specification.
                    throw new System.NotSupportedException();
                }
            }

            return feature;
        }

        private IFeature FindTracks (ISpatialCondition condition, FeatureReference featureReference, ISpatialConditionEvaluationContext spatialConditionEvaluationContext)
        {
            // Each Find method returns a new GpxFeature, which is empty rather than null when no
            // element matches.
            var feature = new GpxFeature (featureReference);
            foreach (ITrack track in gpxFile.Tracks) {
                if (condition.IsMatch (track, spatialConditionEvaluationContext)) {
                    feature.AddPolyline (track);
                }
            }
            return feature;
        }

        private IFeature FindRoutes (ISpatialCondition condition, FeatureReference featureReference, ISpatialConditionEvaluationContext spatialConditionEvaluationContext)
        {
            var feature = new GpxFeature (featureReference);
            // Routes are enumerated as ITrack, the same type as tracks, so both go into the
            // feature as polylines.
            foreach (ITrack route in gpxFile.Routes) {
                if (condition.IsMatch (route, spatialConditionEvaluationContext)) {
                    feature.AddPolyline (route);
                }
            }
            return feature;
        }

        private IFeature FindWaypoints (ISpatialCondition condition, FeatureReference featureReference, ISpatialConditionEvaluationContext spatialConditionEvaluationContext)
        {
            var feature = new GpxFeature (featureReference);
            foreach (ITrackPoint waypoint in gpxFile.Waypoints) {
                if (condition.IsMatch (waypoint, spatialConditionEvaluationContext)) {
                    feature.AddPoint (waypoint);
                }
            }
            return feature;
        }
    
        [System.Diagnostics.CodeAnalysis.SuppressMessage ("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily")]
        private static IFeature FilterByRoutePoints (IFeature feature, Specification specification, ISpatialConditionEvaluationContext spatialConditionEvaluationContext)
        {
            // Keeps only points of polylines that are routes. For example, a feature with one
            // route of five points, where the condition matches two of them, returns a feature
            // with those two points and no polylines. Track polylines are skipped, so this filter
            // applied to a track feature returns an empty feature.
            var resultFeature = new GpxFeature (feature.FeatureReference);

            foreach (IFeaturePolylineElement polylineElement in feature.GetPolylines (delegate { return true; }, delegate { return false; }, false)) {
                var typeWithTypeArgument = polylineElement as ITrack;
                if (typeWithTypeArgument != null) {
                    var track = typeWithTypeArgument;
                    if (track.IsRoute)
                    {
                        foreach (ITrackSegment segment in track.Segments) {
                            foreach (ITrackPoint point in segment.Points) {
                                if (specification.Condition.IsMatch (point, spatialConditionEvaluationContext)) {
                                    resultFeature.AddPoint (point);
                                }
                            }
                        }
                    }
                }
            }
        
            return resultFeature;
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage ("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily")]
        private static IFeature FilterByTrackPoints (IFeature feature, Specification specification, ISpatialConditionEvaluationContext spatialConditionEvaluationContext)
        {
            // Mirrors FilterByRoutePoints for non-route polylines: every segment is scanned in
            // order and matching points are added one by one, so the result keeps segment and
            // point order.
            var resultFeature = new GpxFeature (feature.FeatureReference);

            foreach (IFeaturePolylineElement polylineElement in feature.GetPolylines (delegate { return true; }, delegate { return false; }, false)) {
                var type = polylineElement as ITrack;
                if (type != null)
                {
                    var track = type;
                    if (!track.IsRoute)
                    {
                        foreach (ITrackSegment segment in track.Segments) {
                            foreach (ITrackPoint point in segment.Points) {
                                if (specification.Condition.IsMatch (point, spatialConditionEvaluationContext)) {
                                    resultFeature.AddPoint (point);
                                }
                            }
                        }
                    }
                }
            }

            return resultFeature;
        }
    }
}
