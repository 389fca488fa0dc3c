/*
 * Implements a painter with the id "raphael" that reports fixed capabilities and holds a
 * TextWriter given through SetWriter until EndPainting clears it. Drawing and painting calls
 * either return without effect or throw NotSupportedException, and so do the buffer, style, group
 * and bitmap-loader members. The only state is the writer and the disposed flag, so a later pass
 * starts with no writer unless SetWriter is called again.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using Valtenor.Cartography;
using Valtenor.Geometry;
using Valtenor.Geometry.Algorithms.Polylines.Analysis;
using Valtenor.Rasters;

namespace Karta.Painting.Raphael
{
    public class RaphaelPainter : IRaphaelPainter
    {
        /// <summary>
        /// Track whether Dispose has been called.
        /// </summary>
        private bool disposed;

        /// <summary>
        /// The field stays null until SetWriter is called and goes back to null after EndPainting.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        private TextWriter writer;

        public IBitmapFileLoader BitmapFileLoader
        {
            get { throw new NotSupportedException(); }
        }

        public bool DebugMode { get; set; }

        public bool HighQualityLevel
        {
            get { return true; }
        }

        public string PainterId
        {
            get { return "raphael"; }
        }

        public bool RequiresDoubleBuffering
        {
            get { return false; }
        }

        /// <summary>
        /// Both the getter and the setter throw, so any caller that reads or sets the scale fails
        /// on this painter.
        /// </summary>
        public float RenderingScale
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        public void SetWriter(TextWriter writer)
        {
            // Stores the reference as given, so passing null leaves the painter in the same state
            // that EndPainting produces.
            this.writer = writer;
        }

        /// <summary>
        /// Ignores highQuality and viewBounds, so any bounds, including empty ones, are accepted
        /// without a check.
        /// </summary>
        public void BeginPainting(bool highQuality, Bounds2 viewBounds)
        {
        }

        public void Clear()
        {
        }

        public void DrawBitmap(IBitmapRaster bitmap, float x, float y, float width, float height)
        {
            throw new NotSupportedException();
        }

        public void DrawIcon(string imageLocation, float width, Alignment horizontalAlignment,
            Alignment verticalAlignment, IEnumerable<ShapePlacement> placements)
        {
        }

        public void DrawImageTiles(TilePlacements tiles)
        {
        }

        public void DrawLines(IPointF2List points)
        {
            throw new NotSupportedException();
        }

        public void DrawPath(PaintingPath path)
        {
            throw new NotSupportedException();
        }

        public void DrawText(String text, float x, float y, float maxWidth, Alignment horizontalAlignment,
            Alignment verticalAlignment)
        {
        }

        public void DrawText(String text, IPointF2List points, float position, bool forwardDirection,
            float textCompression, float lineOffset,
            Alignment horizontalAlignment, IPolylineAnalysis polylineAnalysis)
        {
        }

        public void EndPainting()
        {
            // Dropping the reference means the painter no longer holds the caller's writer after a
            // pass; the writer is not flushed or closed here.
            writer = null;
        }

        public void CopyFromBuffer(string bufferName)
        {
            throw new NotSupportedException();
        }

        public void PaintEllipse(PaintOperation operation, float x, float y, float width, float height)
        {
        }

        public void PaintMultipolygon(PaintOperation operation, PaintingPath path)
        {
            throw new NotSupportedException();
        }

        public void PaintPolygon(PaintOperation operation, IPointF2List points)
        {
            throw new NotSupportedException();
        }

        public void PaintRectangle(PaintOperation operation, float x, float y, float width, float height)
        {
        }

        public void PaintShapes(PaintOperation operation, IShape shape, IEnumerable<ShapePlacement> placements)
        {
        }

        public void SetDirectOutput()
        {
            throw new NotSupportedException();
        }

        public void SetOutputToBuffer(string bufferName)
        {
            throw new NotSupportedException();
        }

        public void UpdateStyle(PaintStyling style)
        {
            throw new NotSupportedException();
        }

        public void BeginLayer(string layerName)
        {
        }

        /// <summary>
        /// This matches SetDirectOutput, SetOutputToBuffer and CopyFromBuffer, which all throw
        /// NotSupportedException.
        /// </summary>
        public bool SupportsOutputBuffering
        {
            get { return false; }
        }

        public void BeginGroup(string groupName, PaintStyling style)
        {
            throw new NotSupportedException();
        }

        public void Dispose()
        {
            // Runs the shared cleanup with disposing set to true, then asks the runtime to skip
            // finalization for this instance.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls harmless, because only the first call changes
            // state; no other resources, the writer included, are released.
            if (!disposed)
            {
                disposed = true;
            }
        }
    }
}
