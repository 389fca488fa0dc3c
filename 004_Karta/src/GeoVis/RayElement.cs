/*
 * Draws a ray as one two-point segment from its origin to the point at a given length along it,
 * styled like a polyline. It paints in cycle 600. Its bounds are null, so GeometryLayer leaves
 * rays out of the layer box and fitting the view to contents ignores them.
 */
using System;
using Valtenor.Geometry;
using Karta.Painting;
using Valtenor.Geometry.Visualization;
using Valtenor.Cartography;
using Valtenor.Cartography.AutoLabelPlacement;
using Karta.RenderingRules;

namespace Karta.GeoVis
{
    public class RayElement : IGeometryVisualizationElement
    {
        private readonly GeometryLayer layer;
        private Ray ray;
        private readonly GeometryStyle style;
        /// <summary>
        /// Narrowed to float when the end point is computed.
        /// </summary>
        private readonly double length;

        public RayElement(GeometryLayer layer, Ray ray, double length, GeometryStyle style)
        {
            this.layer = layer;
            this.ray = ray;
            this.length = length;
            this.style = style;
        }

        public int OwnerLayerId
        {
            get { return layer.LayerId; }
        }

        public string Name
        {
            get { return string.Empty; }
        }

        public int PaintingCycle
        {
            get { return 600; }
        }

        public Bounds2 Bounds
        {
            get { return null; }
        }

        public void Paint(IMapRenderingContext context)
        {
            // Exactly two points: the ray's origin and its end point.
            var screenPointsList = new PointF2List(2);
            screenPointsList.AddPoint(context.MapProjection.Project(new PointD2(ray.P0.X, ray.P0.Y)));
            // The end point is whatever the ray returns for this length; it depends only on the
            // ray and the length.
            var pNext = ray.CalculatePointAt((float)length);
            screenPointsList.AddPoint(context.MapProjection.Project(new PointD2(pNext.X, pNext.Y)));
            context.Painter.BeginLayer("geo");
            var paintStyling = new PaintStyling();
            // The same DashStyle parsing as for polylines: an unknown name throws
            // ArgumentException before any drawing.
            paintStyling.Set<DashStyle>("line-style", (DashStyle)Enum.Parse(typeof(DashStyle), style.LineStyle, true));
            paintStyling.Set<int>("pen-color", Karta.RenderingRules.ParsedColor.Parse(style.Color).Argb);
            paintStyling.Set<float>("pen-width", style.Width);
            context.Painter.BeginGroup("geo", paintStyling);
            context.Painter.DrawLines(screenPointsList);
        }

        public void CollectLabels(LabelPlacementProblem labels, IMapRenderingContext context)
        {
        }

        public void PaintLabels(LabelPlacementSolution labels, IMapRenderingContext context)
        {
        }

        public IPaintableMapElement CloneElementForRendering()
        {
            // The clone reuses the ray, length and style as they are.
            return new RayElement(layer, ray, length, style);
        }
    }
}
