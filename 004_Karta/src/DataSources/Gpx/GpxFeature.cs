/*
 * Holds the points and polylines of one GPX-derived feature, fed through AddPoint and AddPolyline,
 * and answers the IFeature queries over them. Filtering never edits this instance. ApplyFilter and
 * ApplyFilterNegative both go through ApplyFilterInternal, which makes an empty clone sharing the
 * same feature reference and flags it as filtered. It then copies over the elements whose match
 * result equals the requested polarity. The feature-type flags of the reference decide which
 * element lists are tested at all. Merge and Split throw NotSupportedException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Valtenor.Geometry;
using Valtenor.OsmLibrary;
using Valtenor.OsmLibrary.Features;
using Valtenor.OsmLibrary.Specifications;
using log4net;
using System.Diagnostics.CodeAnalysis;

namespace Karta.DataSources.Gpx
{
    public class GpxFeature : IFeature
    {
        /// <summary>
        /// Set only on clones made by PrepareFilteredFeatureClone; a feature built through the
        /// public constructor reports false.
        /// </summary>
        bool isFiltered;

        readonly List<IFeaturePointElement> points = new List<IFeaturePointElement>();
        readonly List<IFeaturePolylineElement> polylines = new List<IFeaturePolylineElement>();
        /// <summary>
        /// No method of this class adds to this list, so it only gains entries if a caller adds
        /// through the IList returned by Polygons.
        /// </summary>
        readonly List<IFeaturePolygonElement> polygons = new List<IFeaturePolygonElement>();

        /// <summary>
        /// Shared by reference with every filtered clone; Name tolerates a null reference, while
        /// ApplyFilterInternal reads its FeatureTypes directly.
        /// </summary>
        readonly IFeatureReference featureReference;

        public GpxFeature(IFeatureReference featureReference)
        {
            this.featureReference = featureReference;
        }

        public int Srid
        {
            // Always reports SRID 4326, WGS 84 geographic coordinates, whatever the elements hold.
            get { return 4326; }
        }

        public Bounds2 Bounds
        {
            get
            {
                // Starts from a default Bounds2 and grows it with each point's and then each
                // polyline's bounds; with no points or polylines the default value is returned
                // unchanged.
                Bounds2 bounds = new Bounds2();

                foreach (IFeaturePointElement featurePoint in points)
                {
                    bounds.ExtendWith(featurePoint.Bounds);
                }

                foreach (IFeaturePolylineElement featurePolyline in polylines)
                {
                    bounds.ExtendWith(featurePolyline.Bounds);
                }

                return bounds;
            }
        }


        #region IFeature Members

        public IFeatureReference FeatureReference
        {
            get { return featureReference; }
        }

        public bool IsEmpty
        {
            // True when there are no points and no polylines; the polygon list is not consulted.
            get { return points.Count == 0 && polylines.Count == 0; }
        }

        public bool IsFiltered
        {
            get { return isFiltered; }
        }

        public string Name
        {
            get
            {
                if (featureReference != null)
                {
                    return featureReference.Name;
                }
                return null;
            }
        }

        /// <summary>
        /// Returns the live list, not a copy, so changes made through it alter this feature.
        /// </summary>
        public IList<IFeaturePointElement> Points
        {
            get { return points; }
        }

        public IList<IFeaturePolygonElement> Polygons
        {
            get { return polygons; }
        }

        public bool SupportsElementLayering
        {
            get { return false; }
        }


        public void AddPoint(IFeaturePointElement pointElement)
        {
            points.Add(pointElement);
        }

        public void AddPolyline(IFeaturePolylineElement polylineElement)
        {
            polylines.Add(polylineElement);
        }

        public IFeature ApplyFilter(ISpatialCondition filter, ISpatialConditionEvaluationContext context)
        {
            return ApplyFilterInternal(filter, true, context);
        }

        public IFeature ApplyFilterNegative(ISpatialCondition filter, ISpatialConditionEvaluationContext context)
        {
            return ApplyFilterInternal(filter, false, context);
        }

        /// <summary>
        /// Returns the stored polyline list itself; the segment filter, merge function and
        /// direction flag do not change the result.
        /// </summary>
        public IList<IFeaturePolylineElement> GetPolylines(Func<ITaggedObject, bool> segmentFilterFunc, Func<ITaggedObject, ITaggedObject, bool> segmentsMergeFunc, bool ignoreDirection)
        {
            return polylines;
        }

        public IFeature Merge(IFeature feature)
        {
            throw new NotSupportedException();
        }

        public IDictionary<int, IFeature> Split(Func<ITaggedObject, int> splitFunction)
        {
            throw new NotSupportedException();
        }

        #endregion

        IFeature ApplyFilterInternal(ISpatialCondition filter, bool positive, ISpatialConditionEvaluationContext context)
        {
            if (log.IsDebugEnabled)
            {
                log.DebugFormat("Applying filter (filter={0}, positive={1})", filter, positive);
            }

            // The clone starts empty, so any element not copied below is simply absent from the
            // result.
            GpxFeature filteredFeature = PrepareFilteredFeatureClone(this);

            // Points are tested only when the reference declares the Points type; otherwise the
            // clone gets no points even if this feature has some.
            if ((featureReference.FeatureTypes & FeatureTypes.Points) != 0)
            {
                FilterPointFeature(filter, positive, filteredFeature, context);
            }

            // Likewise, polylines are carried over only when the reference declares the Lines
            // type.
            if ((featureReference.FeatureTypes & FeatureTypes.Lines) != 0)
            {
                FilterLineFeature(filter, positive, filteredFeature, context);
            }

            return filteredFeature;
        }

        static GpxFeature PrepareFilteredFeatureClone(IFeature feature)
        {
            return new GpxFeature(feature.FeatureReference)
                       {
                           isFiltered = true
                       };
        }

        void FilterPointFeature(ISpatialCondition filter, bool positive, GpxFeature filteredFeature, ISpatialConditionEvaluationContext context)
        {
            foreach (IFeaturePointElement pointElement in Points)
            {
                // Comparing against positive lets one loop serve both polarities: with positive
                // true the matching points are kept, with false the non-matching ones. Elements
                // are added by reference.
                if (positive == filter.IsMatch(pointElement, context))
                {
                    filteredFeature.AddPoint(pointElement);
                }
            }
        }

        void FilterLineFeature(ISpatialCondition filter, bool positive, GpxFeature filteredFeature, ISpatialConditionEvaluationContext context)
        {
            foreach (IFeaturePolylineElement polylineElement in polylines)
            {
                // Same polarity test as for points, applied to each polyline.
                if (positive == filter.IsMatch(polylineElement, context))
                {
                    filteredFeature.AddPolyline(polylineElement);
                }
            }
        }

        static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
