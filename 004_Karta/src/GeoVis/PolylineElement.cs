/*
 * Draws a connected line through a sequence of geometry points, with dash style, colour and width
 * taken from a style fixed at construction. It paints in cycle 600, below labels and points. Its
 * bounds cover every point, so polylines widen the layer's box.
 */
using System;
using System.Collections.Generic;
using Valtenor.Geometry;
using Valtenor.Cartography;
using Karta.Painting;
using Valtenor.Geometry.Visualization;
using Valtenor.Cartography.AutoLabelPlacement;

namespace Karta.GeoVis
{
    public class PolylineElement : IGeometryVisualizationElement
    {
        private readonly GeometryLayer layer;
        /// <summary>
        /// Stored as passed and enumerated again for every Bounds read and every Paint, so later
        /// changes to the sequence show up in both.
        /// </summary>
        private readonly IEnumerable<IPointF2> points;
        private readonly GeometryStyle style;

        public PolylineElement(GeometryLayer layer, IEnumerable<IPointF2> points, GeometryStyle style)
        {
            this.layer = layer;
            this.points = points;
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
            get
            {
                Bounds2 b = new Bounds2();
                foreach (var i in points)
                {
                    b.ExtendToCover(i);
                }
                return b;
            }
        }

        public IEnumerable<IPointF2> Points
        {
            get { return points; }
        }

        public void Paint(IMapRenderingContext context)
        {
            var screenPointsList = new PointF2List(0);
            foreach (var point in points)
            {
                // Float points are widened to doubles for projection, one call per point.
                var screen = context.MapProjection.Project(new PointD2(point.X, point.Y));
                screenPointsList.AddPoint(screen);
            }
            context.Painter.BeginLayer("geo");
            var paintStyling = new PaintStyling();
            // LineStyle must name a DashStyle member, matched without regard to case; otherwise
            // Enum.Parse throws before the pen colour or width is set and nothing is drawn.
            paintStyling.Set<DashStyle>("line-style", (DashStyle)Enum.Parse(typeof(DashStyle), style.LineStyle, true));
            // Colour is parsed again on each paint; the ARGB integer goes under pen-color.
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
            // The clone shares the same point sequence and style as the original.
            return new PolylineElement(layer, points, style);
        }
    }
}
