/*
 * Maps geometry coordinates onto the viewport with one uniform scale and no geographic projection.
 * Callers must set the bounds first, through SetGeometryBounds or ResizeViewport. Project reads
 * those bounds on every call and fits them into the viewport's logical size, keeping the aspect
 * ratio and flipping Y so that a larger map Y is drawn higher. Calling Project before any bounds
 * are set dereferences the null field. ResizeViewport also resizes the viewport to the bounds plus
 * a tenth, multiplied by a scale.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Valtenor.Geometry;
using Valtenor.Cartography;
using Valtenor.MapProjections;
using System.Diagnostics.CodeAnalysis;

namespace Karta.GeoVis
{
    public class GeometricProjection : MapProjectionBase
    {
        public const string ProjectionId = "Geometric";

        /// <summary>
        /// Null until SetGeometryBounds or ResizeViewport runs.
        /// </summary>
        private Bounds2 geometryBounds = null;

        public GeometricProjection()
            : base(0, 0)
        {
            RecalculateViewParameters();
        }

        public override MapProjectionFlags ProjectionType
        {
            [SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations")]
            get { throw new NotImplementedException(); }
        }

        /// <summary>
        /// Example: bounds of 200 by 100 at scale 2 give a 440 by 220 viewport, because the int
        /// cast drops the fraction before the float conversion. The viewport must be a
        /// VirtualMapViewport, or the cast throws InvalidCastException.
        /// </summary>
        public void ResizeViewport(Bounds2 geometryBounds, double scale)
        {
            SetGeometryBounds(geometryBounds);
            ((VirtualMapViewport)Viewport).Resize((float)(int)(geometryBounds.DeltaX * 1.1 * scale), (float)(int)(geometryBounds.DeltaY * 1.1 * scale));
        }
        
        public override IMapProjectionSystem CreateCopy(IMapViewport forViewport)
        {
            throw new NotImplementedException();
        }

        public override IMapProjection GetProjectionForSrid(int coordinateSrid)
        {
            throw new NotImplementedException();
        }

        public void SetGeometryBounds(Bounds2 geometryBounds)
        {
            this.geometryBounds = geometryBounds;
        }

        public override Valtenor.Geometry.PointF2 Project(IPointD2 mapCoords)
        {
            double wscale = Viewport.LogicalWidth / geometryBounds.DeltaX;
            double hscale = Viewport.LogicalHeight / geometryBounds.DeltaY;
            // The smaller scale keeps the whole bounds visible; the spare room lies to the right
            // or at the top, because x counts from MinX and y from the bottom edge.
            double scale = Math.Min(wscale, hscale);
            double dx = (mapCoords.X - geometryBounds.MinX) * scale;
            // Example: a 440 by 220 viewport and bounds (0,0)-(200,100) give a scale of 2.2, so
            // point (100,50) maps to (220, 110).
            double dy = Viewport.LogicalHeight - (mapCoords.Y - geometryBounds.MinY) * scale;
            return new PointF2((float)dx, (float)dy);
        }

        public override IPointF2List Project(IPointD2List mapPoints)
        {
            throw new NotImplementedException();
        }

        public override IPointF2List Project(IPointD2List mapPoints, double tolerance)
        {
            throw new NotImplementedException();
        }

        public override PointD2 Unproject(Point2<int> viewCoords)
        {
            throw new NotImplementedException();
        }

        public override PointD2 Unproject(IPointF2 viewCoords)
        {
            throw new NotImplementedException();
        }

        public override IMapNavigator CreateNavigator()
        {
            throw new NotImplementedException();
        }

        public override IGeometryBounds GetMapClippingBounds()
        {
            throw new NotImplementedException();
        }

        public override IPrintingBounds CreatePrintingBounds()
        {
            throw new NotImplementedException();
        }

        public override bool IsHidden(Bounds2 mapArea)
        {
            throw new NotImplementedException();
        }

        public override bool IsHidden(IPointD2 mapPoint)
        {
            throw new NotImplementedException();
        }

        public override bool IsHidden(IPointD2 mapPoint, double radius)
        {
            throw new NotImplementedException();
        }

        public override Valtenor.Rasters.BitmapGeorefData ConstructBitmapGeoref(Valtenor.SpatialReferencing.ISrsRegistry srsRegistry, Valtenor.SpatialReferencing.ISrsTransformationService srsTransformationService)
        {
            throw new NotImplementedException();
        }

        public override System.Collections.Generic.IList<MapProjectionParameter> FetchProjectionParameters(IMapObserver observer)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Nothing is cached: Project derives its scale from the bounds and the viewport on every
        /// call.
        /// </summary>
        protected sealed override void RecalculateViewParameters()
        {
        }
    }
}
