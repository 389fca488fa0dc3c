/*
 * Supplies the background entry of a geometry layer, which the layer adds for itself at
 * construction. Paint opens a background layer and group with a fill colour of 0xffffff and clears
 * the painter. The element contributes no labels and reports fresh, empty bounds on every read.
 */
using System;
using Valtenor.Cartography;
using Valtenor.Geometry;
using Karta.Painting;
using Valtenor.MapProjections;
using Karta.Painting.Gdi;
using Valtenor.Cartography.AutoLabelPlacement;

namespace Karta.GeoVis
{
    public class CanvasElement : IGeometryVisualizationElement
    {
        private readonly GeometryLayer layer;

        public CanvasElement(GeometryLayer layer)
        {
            this.layer = layer;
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
            // 100 is below the cycles of the other element kinds here: 600 for polylines and rays,
            // 700 for labels and points.
            get { return 100; }
        }

        public Bounds2 Bounds
        {
            get { return new Bounds2(); }
        }

        public void Paint(IMapRenderingContext context)
        {
            context.Painter.BeginLayer("background");
            var paintStyling = new PaintStyling();
            paintStyling.Set<int>("fill-color", 0xffffff);
            context.Painter.BeginGroup("background", paintStyling);
            context.Painter.Clear();
        }

        public void CollectLabels(LabelPlacementProblem labels, IMapRenderingContext context)
        {
        }

        public void PaintLabels(LabelPlacementSolution labels, IMapRenderingContext context)
        {
        }

        public IPaintableMapElement CloneElementForRendering()
        {
            throw new NotImplementedException();
        }
    }

}
