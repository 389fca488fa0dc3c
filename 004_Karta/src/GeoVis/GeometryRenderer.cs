/*
 * Turns the elements of a geometry space into paintable map elements and paints them onto a GDI
 * surface or into a bitmap file. AssignViewportAndProjection must come first: it wraps the single
 * GeometryLayer in a map with the given projection, which has to be a GeometricProjection.
 * LoadSpace clears the layer and adds every element of the space whose creation time lies in
 * [StartTime, EndTime). ZoomToContents or ResizeViewportToContents then fit the projection to the
 * layer's bounds before one of the render methods paints the map.
 */
using System;
using Valtenor.Cartography;
using Valtenor.Geometry;
using Karta.DefaultMapping;
using Valtenor.MapProjections;
using Valtenor.Geometry.Visualization;
using System.Drawing;
using Karta.Painting.Gdi;
using System.Diagnostics.CodeAnalysis;
using Karta.Painting;

namespace Karta.GeoVis
{
    [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable")]
    public class GeometryRenderer
    {
        private GeometryLayer layer;
        private GeometricProjection projection;
        private IMapViewport viewport;
        private readonly Karta.MapPainting.IMapPainter mapPainter;
        private readonly IPainterFactory painterFactory;
        private DefaultMap map;

        /// <summary>
        /// The default window of 0 up to, but not including, int.MaxValue admits any element with a
        /// non-negative creation time.
        /// </summary>
        private int startTime = 0;
        private int endTime = int.MaxValue;
        private IGeometrySpace space;

        public GeometryRenderer(Karta.MapPainting.IMapPainter mapPainter, IPainterFactory painterFactory)
        {
            layer = new GeometryLayer();
            this.mapPainter = mapPainter;
            this.painterFactory = painterFactory;
        }

        public int EndTime
        {
            get { return endTime; }
            // Runs the filtered pass over the stored space again without clearing, so its elements
            // are added to those already in the layer; before LoadSpace the space is null and this
            // dereferences it.
            set { endTime = value; UpdateSpace(); }
        }

        public int StartTime
        {
            get { return startTime; }
            set { startTime = value; UpdateSpace(); }
        }

        public void AssignViewportAndProjection(IMapViewport viewport, IMapProjectionSystem projection)
        {
            // Any other projection type throws InvalidCastException; both fitting methods call
            // GeometricProjection members through this field.
            this.projection = (GeometricProjection)projection;
            this.viewport = viewport;
            map = new DefaultMap(null, null, null);
            map.MapProjection = projection;
            map.AddLayer(layer);
        }

        public void Clear()
        {
            layer.Elements.Clear();
        }

        public void LoadSpace(IGeometrySpace space)
        {
            this.space = space;
            // Clearing first keeps elements of an earlier space out of the layer, and it also
            // removes the canvas element.
            Clear();
            UpdateSpace();
            layer.MarkAsNeedingUpdate();
        }
        

        public void RenderLabel(Valtenor.Geometry.Visualization.LabelElement cmd)
        {
            var labelElem = new GeoVis.LabelElement(layer, cmd.Label, cmd.Location);
            labelElem.Style = space.GetStyle(cmd.Layer);
            layer.AddElement(labelElem);
        }

        public void RenderPoint(Valtenor.Geometry.Visualization.PointElement cmd)
        {
            var pointElem = new GeoVis.PointElement(layer, cmd.Point, cmd.Size);
            pointElem.Style = space.GetStyle(cmd.Layer);
            layer.AddElement(pointElem);
        }

        public void RenderPolyline(Valtenor.Geometry.Visualization.PolylineElement cmd)
        {
            var lineElem = new GeoVis.PolylineElement(layer, cmd.Points, space.GetStyle(cmd.Layer));
            layer.AddElement(lineElem);
        }

        public void RenderRay(Valtenor.Geometry.Visualization.RayElement cmd)
        {
            var lineElem = new GeoVis.RayElement(layer, cmd.Ray, cmd.Length, space.GetStyle(cmd.Layer));
            layer.AddElement(lineElem);
        }

        public void ResizeViewportToContents(double paddingPercent, double scale)
        {
            var mapBounds = layer.BoundingBox.Bounds;
            // paddingPercent is a fraction: 0.1 passes a factor of 1.1 to InflateBy, and
            // ResizeViewport applies its own 1.1 on top of that.
            projection.ResizeViewport(mapBounds.InflateBy(1.0 + paddingPercent), scale);
        }

        public void ZoomToContents(double paddingPercent)
        {
            var mapBounds = layer.BoundingBox.Bounds;
            projection.SetGeometryBounds(mapBounds.InflateBy(1 + paddingPercent));
        }

        public void RenderToBitmapFile(string fileName)
        {
            // A zero-sized viewport renders nothing and writes no file; a Bitmap cannot be created
            // with zero width or height.
            if (MathExt.IsZero(viewport.ScaledWidth) || MathExt.IsZero(viewport.ScaledHeight))
            {
                return;
            }
            
            using (var painter = painterFactory.CreateGdiPainter())
            {
                // Truncates the size, so a width of 440.7 gives a 440-pixel bitmap.
                int width = (int)viewport.ScaledWidth;
                int height = (int)viewport.ScaledHeight;
                using (var bitmap = new Bitmap(width, height))
                {
                    painter.SetGraphics(Graphics.FromImage(bitmap), width, height, false);
                    DoPaint(painter);
                    bitmap.Save(fileName);
                    painter.EndPainting();
                }
            }
        }

        public void RenderToGdi(Graphics graphics, int width, int height)
        {
            using (var painter = painterFactory.CreateGdiPainter())
            {
                painter.SetGraphics(graphics, width, height, false);
                DoPaint(painter);
                painter.EndPainting();
            }
        }

        private void DoPaint(IPainter painter)
        {
            mapPainter.PaintMap(map, painter, null, new MapRenderingSettings());
        }

        [SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily")]
        private void UpdateSpace()
        {
            // Half-open window: StartTime 10 and EndTime 20 keep creation times 10 through 19.
            foreach (var element in space.EnumerateElements(x => x.CreatedTime >= startTime && x.CreatedTime < endTime))
            {

                if (element is Valtenor.Geometry.Visualization.PointElement)
                {
                    RenderPoint(element as Valtenor.Geometry.Visualization.PointElement);
                }
                else if (element is Valtenor.Geometry.Visualization.PolylineElement)
                {
                    RenderPolyline(element as Valtenor.Geometry.Visualization.PolylineElement);
                }
                else if (element is Valtenor.Geometry.Visualization.RayElement)
                {
                    RenderRay(element as Valtenor.Geometry.Visualization.RayElement);
                }
                else if (element is Valtenor.Geometry.Visualization.LabelElement)
                {
                    RenderLabel(element as Valtenor.Geometry.Visualization.LabelElement);
                }
                else if (element is CommentElement)
                {
                    // Comment entries are deliberately skipped and produce no map element.
                    ;
                }
                else
                {
                    // Any other element type stops the pass here, and the elements already added
                    // stay in the layer.
                    throw new NotImplementedException();
                }
            }
        }
    }
}
