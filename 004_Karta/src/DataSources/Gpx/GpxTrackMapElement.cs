/*
 * Draws one GPX track on the map and hit-tests it and its points. Paint clears the cached view
 * points and draws each visible segment as a translucent line, adding a small square on every
 * point in selection mode. FindTouchedParts projects the visible segments into a
 * GpxTrackViewPointsCache keyed by segment index and hit-tests each cached polyline. It reports
 * every touched point as a GpxTrackPointMapElement and reports the track itself when its nearest
 * line lies within the allowed distance.
 */
using System;
using System.Collections.Generic;

using Valtenor.Cartography;
using Valtenor.Cartography.AutoLabelPlacement;
using Valtenor.Geometry;
using Valtenor.Geometry.Algorithms.HitTesting;
using Valtenor.GpsLibrary.Gpx;
using Valtenor.MapProjections;
using Valtenor.OsmLibrary.Features;

using Karta.MapControlling;
using Karta.Painting;

using Deska.Texo.Menus;

namespace Karta.DataSources.Gpx
{
    public partial class GpxTrackMapElement : IPaintableMapElement, ITouchableMapElement, IPaintableObjectsFactory
    {
        private readonly GpxLayer ownerLayer;
        private ITrack track;
        /// <summary>
        /// Projected view points per segment, filled by FindTouchedParts and set to null by Paint,
        /// so hit testing never uses points projected before the latest paint.
        /// </summary>
        private GpxTrackViewPointsCache viewPointsCache;

        private const string GpxTracksGroupName = "GPX tracks";
        private const string GpxTrackPointsGroupName = "GPX track points";
        private const int GpxPaintingCycle = 1000;

        public GpxTrackMapElement (GpxLayer ownerLayer, ITrack track)
        {
            this.ownerLayer = ownerLayer;
            this.track = track;
        }

        public int OwnerLayerId
        {
            get { return ownerLayer.LayerId; }
        }

        public object EditableObject
        {
            get { return this; }
        }

        public IGeometryBounds ElementGeoBounds
        {
            get
            {
                // Geographic bounds come straight from track.Bounds, tagged with SRID 4326.
                return new RectangularGeometryBounds (
                    4326, track.Bounds);
            }
        }

        public IList<MenuItem> ListElementMenuItems ()
        {
            return new List<MenuItem> ();
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily")]
        public override bool Equals (object obj)
        {
            if (obj == null || !(obj is GpxTrackMapElement)) {
                return false;
            }

            var o = obj as GpxTrackMapElement;
            // Two elements are equal when they wrap the same track object, so separately created
            // elements for one track match each other and hash alike.
            return (track == o.track);
        }

        public override int GetHashCode ()
        {
            return track.GetHashCode ();
        }

        public void FindTouchedParts (FindTouchedMapElementsData data, IMapProjectionSystem mapProjection)
        {
            // The cache is rebuilt from scratch on every call with the given projection, so
            // results reflect the current view.
            FillViewPointsCacheIfEmpty(mapProjection);

            // Starts at float.MaxValue, so a track with no visible segments never passes the
            // distance check in AddTrackElementIfTouched.
            var globalMinSquareDistanceToPolyline = float.MaxValue;
            for (var segmentIndex = 0; segmentIndex < track.Segments.Count; segmentIndex++)
            {
                var minSquareDistanceToPolyline =
                    FindTouchedPartsForSegmentAndCalculateSquareMinDistanceToSegment(
                        segmentIndex, data);
                if (minSquareDistanceToPolyline < globalMinSquareDistanceToPolyline) {
                    globalMinSquareDistanceToPolyline = minSquareDistanceToPolyline;
                }
            }
            // Example: segment minimums of 16 and 9 with SquareMaxDistanceInPixels 25 add the
            // track once with distance 9, after the point elements that the segments already
            // added.
            AddTrackElementIfTouched(globalMinSquareDistanceToPolyline, data);
        }

        public void Paint (IMapRenderingContext context)
        {
            ClearViewPointsCache ();

            // Draws nothing unless the first segment has at least one point; a later non-empty
            // segment is not drawn when the first one is empty.
            if (track.Segments.Count > 0 && track.Segments[0].PointsCount > 0)
            {
                SetPainterStyleForTrackLines (context.Painter);
                // Track points are read in SRID 4326, so only that projection is needed.
                var proj = context.MapProjection.GetProjectionForSrid (4326);
                foreach (ITrackSegment segment in track.Segments) {
                    DrawSegmentIfVisible(segment, context, proj);
                }
            }
        }

        public void CollectLabels (LabelPlacementProblem labels, IMapRenderingContext context)
        {
        }

        public void PaintLabels (LabelPlacementSolution labels, IMapRenderingContext context)
        {
        }

        public void RegisterPaintingSlots (IMapPaintingSlotsRegistry mapPaintingSlotsRegistry)
        {
            mapPaintingSlotsRegistry.RegisterSlot ("gpx track", this, GpxPaintingCycle, 0, false, 0);
        }

        private void AddTouchedElementsForHitTestingResult(int segmentIndex, FindTouchedMapElementsData data, HitTestingResult hitTestingResult)
        {
            var segment = track.Segments[segmentIndex];
            foreach (HitPoint hitPoint in hitTestingResult.HitPoints)
            {
                // hitPoint.PointIndex indexes segment.Points directly, which holds because the
                // cached view points keep one entry per segment point in the same order.
                var trackPointElement = new GpxTrackPointMapElement(segment.Points[hitPoint.PointIndex], track, ownerLayer.LayerId);
                data.TouchedElements.Add(new TouchedMapElement(hitPoint.SquareDistance, trackPointElement));
            }
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        private void AddTrackElementIfTouched(float squareMinDistanceToTrack, FindTouchedMapElementsData data)
        {
            // The comparison is strict, so a track lying exactly at the maximum squared distance
            // is not reported.
            if (squareMinDistanceToTrack < data.SquareMaxDistanceInPixels) {
                data.TouchedElements.Add(new TouchedMapElement(squareMinDistanceToTrack, this));
            }
        }

        private static void DrawSegmentIfVisible(ITrackSegment segment, IMapRenderingContext context, IMapProjection proj)
        {
            IPointF2List points = ProjectSegmentPointsToViewIfVisible(segment, proj);
            if (points != null) {
                context.Painter.DrawLines (points);
                DrawTrackPointsIfNecessary(points, context);
            }
        }

        private void ClearViewPointsCache()
        {
            viewPointsCache = null;
        }

        private static void DrawTrackPointsIfNecessary(IPointF2List points, IMapRenderingContext context)
        {
            if ((context.MapRenderingSettings.Options & MapRenderingOptions.Selection) != 0)
            {
                SetPainterStyleForTrackPoints(context.Painter);
                // Each square is 3 by 3 pixels with its corner at x-1, y-1, which centres it on
                // the point. The line style is begun again afterwards for the next segment.
                points.ForEachPoint(delegate(float x, float y) { context.Painter.PaintRectangle(PaintOperation.Outline, x-1, y-1, 3, 3);} );
                SetPainterStyleForTrackLines(context.Painter);
            }
        }

        private void FillViewPointsCacheIfEmpty(IMapProjectionSystem mapProjection)
        {
            // A fresh cache replaces the old one on every call. Segments with no points or a
            // hidden extent get no entry, and the cache's IsSegmentVisible then reports them as
            // invisible.
            viewPointsCache = new GpxTrackViewPointsCache();
            for (var segmentIndex = 0; segmentIndex < track.Segments.Count; segmentIndex++)
            {
                var segment = track.Segments[segmentIndex];
                if (segment.PointsCount > 0)
                {
                    var points = ProjectSegmentPointsToViewIfVisible(segment, mapProjection.GetProjectionForSrid(4326));
                    if (points != null) {
                        viewPointsCache.AddSegmentViewPoints(segmentIndex, points);
                    }
                }
            }
        }

        private float FindTouchedPartsForSegmentAndCalculateSquareMinDistanceToSegment(int segmentIndex, FindTouchedMapElementsData data)
        {
            if (viewPointsCache.IsSegmentVisible(segmentIndex))
            {
                var points = viewPointsCache.GetSegmentViewPoints(segmentIndex);
                var hitTestingAlgorithm = new StandardPolylineHitTestingAlgorithm();
                var hitTestingResult = hitTestingAlgorithm.HitTest(
                    points, data.X, data.Y, data.MaxDistanceInPixels);
                AddTouchedElementsForHitTestingResult(segmentIndex, data, hitTestingResult);
                return hitTestingResult.MinSquareDistanceToPolyline;
            }
            // Segments without a cache entry contribute float.MaxValue, which never lowers the
            // track's minimum distance.
            return float.MaxValue;
        }

        private static bool IsSegmentVisible(ITrackSegment segment, IMapProjection mapProjection)
        {
            // The bounds cover every point location of the segment in source coordinates; the
            // segment counts as visible unless the projection reports those bounds hidden.
            var bounds = new Bounds2 ();
            foreach (ITrackPoint point in segment.Points) {
                bounds.ExtendToCover ((IPointD2)point.Location);
            }

            return !mapProjection.IsHidden (bounds);
        }

        private static IPointF2List ProjectSegmentPointsToViewIfVisible(ITrackSegment segment, IMapProjection mapProjection)
        {
            if (!IsSegmentVisible (segment, mapProjection)) {
                return null;
            }

            // Point i of the array is point i of the segment, which keeps hit point indexes valid
            // for segment.Points.
            var points = new PointD2Array (segment.Points.Count);
            for (var pointIndex = 0; pointIndex < segment.Points.Count; pointIndex++) {
                points.SetPoint (pointIndex, (IPointD2)segment.Points[pointIndex].Location);
            }
            var viewPoints = mapProjection.Project (points);

            return viewPoints;
        }

        private static void SetPainterStyleForTrackLines (IPainter painter)
        {
            var style = new PaintStyling ();
            style.Set<int>("pen-color", new GisColor(255, 0, 0, 255).Argb);
            // These settings give wide, mostly transparent lines; they take effect through the
            // painter group begun with them.
            style.Set<float>("pen-opacity", 0.25f);
            style.Set<float>("pen-width", 5);
            painter.BeginGroup(GpxTracksGroupName, style);
        }

        private static void SetPainterStyleForTrackPoints (IPainter painter)
        {
            var style = new PaintStyling ();
            style.Set<int>("pen-color", new GisColor(255, 0, 0, 0).Argb);
            style.Set<float>("pen-width", 1);
            painter.BeginGroup(GpxTrackPointsGroupName, style);
        }
    }
}
