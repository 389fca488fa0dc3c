/*
 * Draws one filled circle at a geometry point, coloured from its style. The element paints in
 * cycle 700 for its GeometryLayer. Its bounds cover only the point, so the circle's size never
 * enlarges the layer's box or the view fitted to contents.
 */
using System.Collections.Generic;
using Valtenor.Geometry;
using Valtenor.Cartography;
using Karta.Painting;
using Valtenor.Geometry.Visualization;
using Valtenor.Cartography.AutoLabelPlacement;
using Karta.RenderingRules;

namespace Karta.GeoVis
{
    public class PointElement : IGeometryVisualizationElement
    {
        private readonly GeometryLayer layer;
        private readonly IPointF2 point;
        /// <summary>
        /// Circle diameter; Paint passes half of it to the ellipse shape.
        /// </summary>
        private readonly float size;

        private GeometryStyle style = new GeometryStyle();

        public PointElement(GeometryLayer layer, IPointF2 point, float size)
        {
            this.layer = layer;
            this.point = point;
            this.size = size;
        }

        public int OwnerLayerId
        {
            get { return layer.LayerId; }
        }

        public string Name
        {
            get { return string.Empty; }
        }

        public GeometryStyle Style
        {
            get { return style; }
            set { style = value; }
        }

        public int PaintingCycle
        {
            get { return 700; }
        }

        public Bounds2 Bounds
        {
            get 
            {
                Bounds2 b = new Bounds2();
                b.ExtendToCover(point);
                return b;
            }
        }

        public void Paint(IMapRenderingContext context)
        {
            var paintStyling = new PaintStyling();
            paintStyling.Set<int>("fill-color", Karta.RenderingRules.ParsedColor.Parse(style.Color).Argb);
            context.Painter.BeginGroup("geo", paintStyling);

            // The painter takes a list of placements for one shape; here the list holds exactly
            // one entry.
            var shapes = new List<ShapePlacement>();

            var screenPoint = context.MapProjection.Project(new PointD2(point));
            var shape = new ShapePlacement(screenPoint.X, screenPoint.Y);
            shapes.Add(shape);

            // The ellipse is defined around 0,0 and drawn at the placement, so size 8 gives a
            // shape argument of 4 at the projected point.
            context.Painter.PaintShapes(Painting.PaintOperation.Fill, new Karta.Painting.Shapes.EllipseShape(0f, 0f, size / 2f), shapes);
        }

        public void CollectLabels(LabelPlacementProblem labels, IMapRenderingContext context)
        {
        }

        public void PaintLabels(LabelPlacementSolution labels, IMapRenderingContext context)
        {
        }

        public IPaintableMapElement CloneElementForRendering()
        {
            var result = new PointElement(layer, point, size);
            // The style is copied over explicitly because the constructor leaves the default;
            // without this line a clone would paint in the default colour.
            result.style = style;
            return result;
        }
    }
}
