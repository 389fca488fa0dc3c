using System;
using System.Collections.Generic;
using Valtenor.Cartography;
using Valtenor.Geometry;
using Valtenor.Geometry.Algorithms.Polylines.Analysis;
using Valtenor.Rasters;
using Karta.Painting.DocPainting.Commands;

namespace Karta.Painting.DocPainting
{
    /// <summary>
    /// A painter that draws nothing itself but records every painting call as a command in a
    /// MapPaintDocument: layers become document layers, groups become document groups (with a copy
    /// of their style) and buffered paths become templates applied by reference. Each
    /// BeginPainting starts a new document. The document can be written out (XML, SVG) or
    /// replayed on another painter.
    /// </summary>
    public class MapPaintDocPainter : IMapPaintDocPainter
    {
        public const string MapPaintDocPainterId = "mapdoc";

        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(MapPaintDocPainter));

        private readonly IBitmapFileLoader bitmapFileLoader;
        private MapPaintDocument document = new MapPaintDocument();
        private string currentGroupName;
        private PaintStyling currentGroupStyle;
        private bool highQualityLevel = true;
        private float renderingScale = 1.0f;

        public MapPaintDocPainter(IBitmapFileLoader bitmapFileLoader)
        {
            this.bitmapFileLoader = bitmapFileLoader;
        }

        public string PainterId
        {
            get { return MapPaintDocPainterId; }
        }

        /// <summary>
        /// Kept for callers that ask; the recorded coordinates are not scaled by it, the scale of
        /// the output is chosen when the document is written.
        /// </summary>
        public float RenderingScale
        {
            get { return renderingScale; }
            set { renderingScale = value; }
        }

        public bool HighQualityLevel
        {
            get { return highQualityLevel; }
        }

        public bool DebugMode
        {
            get;
            set;
        }

        /// <summary>
        /// A document has no off-screen buffers: what is painted into a buffer is recorded in
        /// painting order like everything else.
        /// </summary>
        public bool SupportsOutputBuffering
        {
            get { return false; }
        }

        public bool RequiresDoubleBuffering
        {
            get { return false; }
        }

        public IBitmapFileLoader BitmapFileLoader
        {
            get { return bitmapFileLoader; }
        }

        public MapPaintDocument Document
        {
            get { return document; }
        }

        public void BeginPainting(bool highQuality, Bounds2 viewBounds)
        {
            highQualityLevel = highQuality;
            document = new MapPaintDocument();
            document.ViewBounds = viewBounds;
            currentGroupName = null;
            currentGroupStyle = null;
        }

        /// <summary>
        /// Closes a path buffering left open, so the document is complete.
        /// </summary>
        public void EndPainting()
        {
            document.EndTemplate();
            if (log.IsDebugEnabled)
            {
                log.DebugFormat("Recorded {0} layer(s) and {1} template(s)", document.Layers.Count, document.ListTemplates().Count);
            }
        }

        public void BeginLayer(string layerName)
        {
            document.BeginLayer(new MapPaintLayer(layerName));
        }

        /// <summary>
        /// The style is copied, because callers keep changing their style objects after painting.
        /// </summary>
        public void BeginGroup(string groupName, PaintStyling style)
        {
            currentGroupName = groupName;
            currentGroupStyle = style.CloneStyle();
            document.BeginGroup(new MapPaintGroup(groupName, currentGroupStyle));
        }

        /// <summary>
        /// A group keeps one style, so the changed properties start a new group of the same name
        /// with the current style plus the changes.
        /// </summary>
        public void UpdateStyle(PaintStyling style)
        {
            PaintStyling updatedStyle = currentGroupStyle != null ? currentGroupStyle.CloneStyle() : new PaintStyling();
            foreach (string propertyName in style.DirtyProperties)
            {
                if (style.Has(propertyName))
                {
                    updatedStyle.CopyValueFrom(style, propertyName);
                }
            }
            style.MarkAllClean();
            BeginGroup(currentGroupName, updatedStyle);
        }

        public void Clear()
        {
            document.AddCommand(new ClearCommand());
        }

        /// <summary>
        /// Without raster buffers the output is always the document.
        /// </summary>
        public void SetDirectOutput()
        {
            LogBufferCall("SetDirectOutput", null);
        }

        /// <summary>
        /// Painting meant for the buffer goes straight into the document, in painting order.
        /// </summary>
        public void SetOutputToBuffer(string bufferName)
        {
            LogBufferCall("SetOutputToBuffer", bufferName);
        }

        /// <summary>
        /// What was painted "into" the buffer is already in the document, so there is nothing to
        /// copy.
        /// </summary>
        public void CopyFromBuffer(string bufferName)
        {
            LogBufferCall("CopyFromBuffer", bufferName);
        }

        public void DrawBitmap(IBitmapRaster bitmap, float x, float y, float width, float height)
        {
            document.AddCommand(new BitmapCommand(bitmap, x, y, width, height));
        }

        public void DrawIcon(string imageLocation, float width, Alignment horizontalAlignment,
            Alignment verticalAlignment, IEnumerable<ShapePlacement> placements)
        {
            document.AddCommand(new IconCommand(imageLocation, width, horizontalAlignment, verticalAlignment, placements));
        }

        public void DrawImageTiles(TilePlacements tiles)
        {
            document.AddCommand(new TilesCommand(tiles));
        }

        public void DrawLines(IPointF2List points)
        {
            document.AddCommand(new LinesCommand(points));
        }

        /// <summary>
        /// Drawing a path strokes it without filling, which the document records as an outlined
        /// multipolygon.
        /// </summary>
        public void DrawPath(PaintingPath path)
        {
            document.AddCommand(new MultipolygonCommand(PaintOperation.Outline, path));
        }

        public void DrawText(string text, float x, float y, float maxWidth, Alignment horizontalAlignment,
            Alignment verticalAlignment)
        {
            document.AddCommand(new TextCommand(text, x, y, maxWidth, horizontalAlignment, verticalAlignment));
        }

        /// <summary>
        /// The polyline analysis is not kept; a replaying painter builds its own.
        /// </summary>
        public void DrawText(string text, IPointF2List points, float position, bool forwardDirection,
            float textCompression, float lineOffset, Alignment horizontalAlignment,
            IPolylineAnalysis polylineAnalysis)
        {
            document.AddCommand(new TextOnPathCommand(text, points, position, forwardDirection, textCompression, lineOffset, horizontalAlignment));
        }

        /// <summary>
        /// The painter takes the bounding box, the command keeps centre and radii: x 7, width 6
        /// gives centre 10, radius 3.
        /// </summary>
        public void PaintEllipse(PaintOperation operation, float x, float y, float width, float height)
        {
            float rx = width / 2f;
            float ry = height / 2f;
            document.AddCommand(new EllipseCommand(operation, x + rx, y + ry, rx, ry));
        }

        public void PaintMultipolygon(PaintOperation operation, PaintingPath path)
        {
            document.AddCommand(new MultipolygonCommand(operation, path));
        }

        public void PaintPolygon(PaintOperation operation, IPointF2List points)
        {
            document.AddCommand(new PolygonCommand(operation, points));
        }

        public void PaintRectangle(PaintOperation operation, float x, float y, float width, float height)
        {
            document.AddCommand(new RectangleCommand(operation, x, y, width, height));
        }

        public void PaintShapes(PaintOperation operation, IShape shape, IEnumerable<ShapePlacement> placements)
        {
            document.AddCommand(new ShapeCommand(operation, shape, placements));
        }

        /// <summary>
        /// Commands until EndPathBuffering go into a new template, whose id is returned.
        /// </summary>
        public string StartPathBuffering()
        {
            string templateId = document.GenerateNewTemplateId();
            document.StartTemplate(templateId);
            return templateId;
        }

        public void EndPathBuffering()
        {
            document.EndTemplate();
        }

        /// <summary>
        /// Records a reference to the template, so the path is painted again with the style of the
        /// group it is drawn in.
        /// </summary>
        public void DrawBufferedPath(string pathId)
        {
            document.AddCommand(new ApplyTemplateCommand(pathId));
        }

        /// <summary>
        /// Replays the document's layers, groups and commands on the painter, in recorded order.
        /// Beginning and ending the painting pass is left to the caller.
        /// </summary>
        public void SendToPainter(MapPaintDocument document, IPainter painter)
        {
            foreach (MapPaintLayer layer in document.Layers)
            {
                painter.BeginLayer(layer.LayerName);
                foreach (MapPaintGroup group in layer.Groups)
                {
                    painter.BeginGroup(group.GroupName, group.Style);
                    foreach (IMapPaintDocCommand command in group.ListCommands())
                    {
                        command.Paint(painter, document);
                    }
                }
            }
        }

        /// <summary>
        /// The painter holds only the recorded document, which stays readable after disposal.
        /// </summary>
        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }

        private static void LogBufferCall(string call, string bufferName)
        {
            if (log.IsDebugEnabled)
            {
                log.DebugFormat("{0}({1}) recorded in painting order, the document has no buffers", call, bufferName);
            }
        }
    }
}
