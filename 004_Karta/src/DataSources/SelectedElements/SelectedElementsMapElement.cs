/*
 * Paints selection markers. For each selected touchable element it lists the element's edge
 * points, projects them from SRID 4326 into map space and outlines a small square around each. It
 * paints no labels and registers itself as one unnamed slot with order 0.
 */
using System.Collections.Generic;
using Valtenor.Cartography;
using Valtenor.Cartography.AutoLabelPlacement;
using Valtenor.Geometry;
using Karta.Painting;

namespace Karta.DataSources.SelectedElements
{
    public class SelectedElementsMapElement : IPaintableMapElement, IPaintableObjectsFactory
    {
        readonly int ownerLayerId;

        /// <summary>
        /// Not filled anywhere in this class; a render clone receives this same list instance.
        /// </summary>
        List<ITouchableMapElement> selectedMapElements = new List<ITouchableMapElement>();

        public SelectedElementsMapElement(int ownerLayerId)
        {
            this.ownerLayerId = ownerLayerId;
        }

        public int OwnerLayerId
        {
            get { return ownerLayerId; }
        }

        #region IMapLayerPaintable Members

        public void Paint(IMapRenderingContext context)
        {
            foreach (ITouchableMapElement mapElement in selectedMapElements)
            {
                // Styling is recreated for every selected element and applied through a group
                // begun for that element.
                PaintStyling paintStyling = new PaintStyling();
                paintStyling.Set("pen-color", new GisColor(255, 255, 0, 0).Argb);

                context.Painter.BeginGroup(null, paintStyling);

                // Edges are listed for the current projection and then projected from SRID 4326
                // below.
                IPointD2List projectedMapElementEdges = mapElement.ListElementEdges(context.MapProjection);

                context.MapProjection.GetProjectionForSrid(4326).Project(projectedMapElementEdges).ForEachPoint(
                    delegate(float x, float y)
                    {
                        // Each marker starts 4 units left of and above the point and is 9 wide and
                        // high: a point at (100, 50) gets a square from (96, 46) to (105, 55).
                        context.Painter.PaintRectangle(PaintOperation.Outline, x - 4, y - 4, 9, 9);
                    });
            }
        }

        public void CollectLabels(LabelPlacementProblem labels, IMapRenderingContext context)
        {
        }

        public void PaintLabels(LabelPlacementSolution labels, IMapRenderingContext context)
        {
        }

        #endregion

        public IPaintableMapElement CloneElementForRendering()
        {
            // Shares the list reference rather than copying it, so the rendering clone sees later
            // changes to the selection.
            return new SelectedElementsMapElement(ownerLayerId)
            {
                selectedMapElements = this.selectedMapElements
            };
        }

        public void RegisterPaintingSlots(IMapPaintingSlotsRegistry mapPaintingSlotsRegistry)
        {
            mapPaintingSlotsRegistry.RegisterSlot(null, this, 1000, 0, false, 0);
        }
    }
}
