/*
 * Paints a multipolygon as an outline when the current rendering options allow it, and yields no
 * labels. Paint checks the options, opens a painter group named after the element with its
 * styling, and outlines the path from ConstructPaintingPath. CloneElementForRendering hands
 * rendering a copy with its own cloned styling. Derived classes can start from the protected
 * constructor and set styling and polygon later through Style and SetPolygonToRender.
 */
using Valtenor.Cartography;
using Valtenor.Cartography.AutoLabelPlacement;
using Valtenor.Geometry;

using Karta.Painting;

namespace Karta.DataSources.Drawing
{
    public partial class MultipolygonElement : IDrawingElement
    {
        private readonly int ownerLayerId;
        private readonly string elementName;
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        private IMultipolygonD polygon;
        private PaintStyling style;
        private readonly MapRenderingOptions inclusionOptions;
        private readonly MapRenderingOptions exclusionOptions;

        public MultipolygonElement (int ownerLayerId, string elementName, IMultipolygonD polygon, PaintStyling style, MapRenderingOptions inclusionOptions, MapRenderingOptions exclusionOptions)
        {
            this.ownerLayerId = ownerLayerId;
            this.elementName = elementName;
            this.polygon = polygon;
            this.style = style;
            this.inclusionOptions = inclusionOptions;
            this.exclusionOptions = exclusionOptions;
        }

        public int OwnerLayerId
        {
            get { return ownerLayerId; }
        }

        public virtual void Paint (IMapRenderingContext context)
        {
            // The element paints only if the settings share at least one flag with
            // inclusionOptions and none with exclusionOptions. For example, with settings A|B,
            // inclusion B and exclusion C it paints, but exclusion A stops it. An inclusionOptions
            // of zero fails this test every time.
            if ((context.MapRenderingSettings.Options & inclusionOptions) == 0) {
                return;
            }

            if ((context.MapRenderingSettings.Options & exclusionOptions) != 0) {
                return;
            }

            context.Painter.BeginGroup (elementName, style);

            var path = ConstructPaintingPath(context);
            context.Painter.PaintMultipolygon (PaintOperation.Outline, path);
        }

        public void CollectLabels (LabelPlacementProblem labels, IMapRenderingContext context)
        {
        }

        public void PaintLabels (LabelPlacementSolution labels, IMapRenderingContext context)
        {
        }

        public IPaintableMapElement CloneElementForRendering ()
        {
            // Style goes through CloneStyle, while polygon and the option values are passed as
            // they are, so the clone and this element refer to the same polygon object.
            return new MultipolygonElement (ownerLayerId, elementName, polygon, style.CloneStyle (), inclusionOptions, exclusionOptions);
        }

        /// <summary>
        /// Leaves polygon and style null until a derived class sets them through Style and
        /// SetPolygonToRender.
        /// </summary>
        protected MultipolygonElement(int ownerLayerId, string elementName, MapRenderingOptions inclusionOptions, MapRenderingOptions exclusionOptions)
        {
            this.ownerLayerId = ownerLayerId;
            this.elementName = elementName;
            this.inclusionOptions = inclusionOptions;
            this.exclusionOptions = exclusionOptions;
        }

        protected PaintStyling Style
        {
            get { return style; }
            set { style = value; }
        }

        protected void SetPolygonToRender(IMultipolygonD polygon)
        {
            this.polygon = polygon;
        }
    }
}
