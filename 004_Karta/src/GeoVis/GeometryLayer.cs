/*
 * Holds the visualization elements behind one map layer, starting with a canvas element. Its
 * bounding box is rebuilt on each read as the union of the elements' non-null bounds. Each element
 * is registered as its own painting slot under its own painting cycle.
 */
using System;
using System.Collections.Generic;
using Valtenor.Common.Tasks;
using Valtenor.Cartography;
using Valtenor.Geometry;
using Karta.DataSources;

namespace Karta.GeoVis
{
    public class GeometryLayer : MapDataLayerBase
    {
        /// <summary>
        /// Exposed unwrapped through Elements, so callers that add or clear through it change what
        /// gets measured and registered; GeometryRenderer.Clear removes the canvas element too.
        /// </summary>
        private List<IGeometryVisualizationElement> elements = new List<IGeometryVisualizationElement>();

        public GeometryLayer()
        {
            AddElement(new CanvasElement(this));
        }

        public override BoundingBox BoundingBox
        {
            get 
            {
                var bounds = new Bounds2();
                foreach (var i in elements)
                {
                    // Rays report null bounds and are skipped here, so they never widen the box.
                    if (i.Bounds != null)
                    {
                        bounds.ExtendWith(i.Bounds);
                    }
                }
                return new BoundingBox(0, bounds);
            }
        }

        public override string Description
        {
            get { return string.Empty; }
        }

        public override bool IsReloadable
        {
            get { return false; }
        }

        public override bool IsSystem
        {
            get { return false; }
        }

        public override bool UsesWeb
        {
            get { return false; }
        }

        public IList<IGeometryVisualizationElement> Elements
        {
            get { return elements; }
        }

        public void AddElement(IGeometryVisualizationElement element)
        {
            elements.Add(element);
        }

        public override void Reload(ITaskExecutionContext taskExecutionContext)
        {
        }

        public override void RegisterPaintingSlots(IMapPaintingSlotsRegistry mapPaintingSlotsRegistry)
        {
            foreach (var mapElement in elements)
            {
                // Each element is its own slot, ordered by its PaintingCycle value, for example
                // 100 for the canvas and 700 for points.
                mapPaintingSlotsRegistry.RegisterSlot(mapElement.Name, mapElement, mapElement.PaintingCycle, 0, false, 0);
            }
        }

        public override IMapDataLayer CloneLayer()
        {
            throw new NotImplementedException();
        }

        protected override void Dispose(bool disposing)
        {
            // Empties the list whatever the value of disposing.
            elements.Clear();
        }
    }
}
