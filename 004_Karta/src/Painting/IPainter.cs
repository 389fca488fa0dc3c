/*
 * The drawing contract shared by the GDI, paint-document and Raphael painter interfaces.
 * BeginPainting, given a quality flag and view bounds, and EndPainting mark a painting pass;
 * between them callers set styling with UpdateStyle or BeginGroup and issue calls for lines,
 * paths, polygons, ellipses, rectangles, shapes, text, icons, bitmaps and tiles. Output goes
 * either straight out or to a named buffer that CopyFromBuffer reads back. Each painter also
 * carries an id, a settable rendering scale and a bitmap loader.
 */
using System;
using Valtenor.Cartography;
using Valtenor.Geometry;
using Valtenor.OsmLibrary;
using Valtenor.Rasters;

namespace Karta.Painting
{
    public interface IPainter : IPathedTextPainter, IDisposable
    {
        string PainterId
        {
            get;
        }

        float RenderingScale
        {
            get;
            set;
        }

        bool HighQualityLevel
        {
            get;
        }

        bool DebugMode
        {
            get;
            set;
        }

        bool SupportsOutputBuffering
        {
            get;
        }

        bool RequiresDoubleBuffering
        {
            get;
        }

        IBitmapFileLoader BitmapFileLoader
        {
            get;
        }

        void BeginGroup(string groupName, PaintStyling style);

        void BeginLayer(string layerName);

        void BeginPainting(bool highQuality, Bounds2 viewBounds);

        void Clear();

        void CopyFromBuffer(string bufferName);

        void DrawBitmap(IBitmapRaster bitmap, float x, float y,
            float width, float height);

        /// <summary>
        /// DrawIcon draws the image from one location at a sequence of placements, with a shared
        /// width and alignments.
        /// </summary>
        void DrawIcon(string imageLocation, float width, Alignment horizontalAlignment,
            Alignment verticalAlignment, System.Collections.Generic.IEnumerable<ShapePlacement> placements);

        void DrawImageTiles(TilePlacements tiles);

        void DrawLines(IPointF2List points);

        void DrawPath(PaintingPath path);

        /// <summary>
        /// This DrawText overload places text at a point within a maximum width; the path-following
        /// overload comes from IPathedTextPainter.
        /// </summary>
        void DrawText(string text, float x, float y,
            float maxWidth, Alignment horizontalAlignment,
            Alignment verticalAlignment);

        void EndPainting();

        void PaintEllipse(PaintOperation operation, float x, float y,
            float width, float height);

        void PaintMultipolygon(PaintOperation operation, PaintingPath path);

        void PaintPolygon(PaintOperation operation, IPointF2List points);

        void PaintRectangle(PaintOperation operation, float x, float y,
            float width, float height);

        /// <summary>
        /// PaintShapes applies one paint operation to one shape at a sequence of placements, so
        /// many copies need a single call.
        /// </summary>
        void PaintShapes(
            PaintOperation operation,
            IShape shape,
            System.Collections.Generic.IEnumerable<ShapePlacement> placements);

        /// <summary>
        /// SetDirectOutput and SetOutputToBuffer choose where later drawing goes: straight out, or
        /// into the named buffer.
        /// </summary>
        void SetDirectOutput();

        void SetOutputToBuffer(string bufferName);

        void UpdateStyle(PaintStyling style);
    }
}
