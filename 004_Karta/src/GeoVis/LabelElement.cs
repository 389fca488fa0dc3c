/*
 * Draws one text label at a fixed geometry location, centred on the projected point, in the colour
 * and font size of its style. It reports its GeometryLayer's id and paints in cycle 700. Its
 * bounds are the single location, so labels widen the layer's box, but the text extent does not.
 */
using Valtenor.Geometry;
using Valtenor.Cartography;
using Karta.Painting;
using Valtenor.Geometry.Visualization;
using Valtenor.Cartography.AutoLabelPlacement;
using Karta.RenderingRules;

namespace Karta.GeoVis
{
    public class LabelElement : IGeometryVisualizationElement
    {
        private readonly GeometryLayer layer;
        private readonly string label;
        private readonly IPointF2 location;

        /// <summary>
        /// Replaced by GeometryRenderer with the space's style for the element's layer; the default
        /// applies otherwise.
        /// </summary>
        private GeometryStyle style = new GeometryStyle();

        public LabelElement(GeometryLayer layer, string label, IPointF2 location)
        {
            this.layer = layer;
            this.label = label;
            this.location = location;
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
                var b = new Bounds2();
                b.ExtendToCover(location);
                return b;
            }
        }

        public void Paint(IMapRenderingContext context)
        {
            var paintStyling = new PaintStyling();
            // The colour string is parsed on every paint, and its ARGB integer is stored under
            // fill-color.
            paintStyling.Set<int>("fill-color", Karta.RenderingRules.ParsedColor.Parse(style.Color).Argb);
            paintStyling.Set<float>("font-size", style.FontSize);
            context.Painter.BeginGroup("geo", paintStyling);

            // The float location is widened for projection; the cast requires the returned point
            // to implement IPointF2, which GeometricProjection's PointF2 result does.
            var point = (IPointF2)context.MapProjection.Project(location.ToD2());
            context.Painter.DrawText(label, point.X, point.Y, float.MaxValue,
                Alignment.Center, Alignment.Center);
        }

        public void CollectLabels(LabelPlacementProblem labels, IMapRenderingContext context)
        {
        }

        public void PaintLabels(LabelPlacementSolution labels, IMapRenderingContext context)
        {
        }

        public IPaintableMapElement CloneElementForRendering()
        {
            // The style is carried over explicitly because the constructor does not take it; a
            // style set after construction survives cloning.
            var result = new LabelElement(layer, label, location);
            result.style = style;
            return result;
        }
    }
}
