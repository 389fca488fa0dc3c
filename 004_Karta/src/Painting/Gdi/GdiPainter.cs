/*
 * Translates the painting calls of a map renderer into System.Drawing (GDI+) calls: icons,
 * bitmaps, image tiles, lines, polygons, multipolygons, shapes, and text placed at a point or
 * along a polyline. All drawing goes to the `graphics` field. That field is either the output
 * Graphics given to SetGraphics, or the Graphics of a named offscreen buffer chosen by
 * SetOutputToBuffer. The painter keeps its own PaintStyling copy. SetStyle (via BeginGroup)
 * rebuilds the pen and fill brush from it at once and drops the font resources, which are rebuilt
 * on the next text draw. SetGraphics must come before BeginPainting, which applies the base scale
 * transform and quality settings. Every transformed draw ends with ResetTransform, which returns
 * to that base scale.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using Karta.RenderingRules.PropertyTypes;
using Valtenor.Cartography;
using Valtenor.Common.Caching;
using Valtenor.Imaging;
using System.Drawing.Text;
using System.Globalization;


namespace Karta.Painting.Gdi
{
    /// <summary>
    /// Main GDI+ based painter.
    /// </summary>
    public class GdiPainter : IGdiPainter
    {
        /// <summary>
        /// Identifier reported through PainterId.
        /// </summary>
        public const string GdiPainterId = "gdi";

        /// <summary>
        /// Supplies per-character widths for text drawn along a polyline; it gets the current
        /// typeface and stretch from SetFontForTextServices and SetFontStretch, and Dispose
        /// disposes it.
        /// </summary>
        private readonly ITextMeasurer textMeasurer;
        /// <summary>
        /// Lays out text for the point-anchored DrawText; it is handed this painter so the laid-out
        /// text is drawn back through it.
        /// </summary>
        private readonly ITextFormatter textFormatter;

		/// <summary>
		/// Buffer last chosen by SetOutputToBuffer; `graphics` points at its Graphics until
		/// SetDirectOutput switches back.
		/// </summary>
		private GdiPainterBuffer currentBuffer = null;
		/// <summary>
		/// Built by SetFillBrush from the style; it may be a SolidBrush, HatchBrush or
		/// TextureBrush, and several code paths treat only the SolidBrush case specially.
		/// </summary>
		private Brush currentFillBrush = null;
		/// <summary>
		/// Thin pen for low-quality translucent fills, created lazily by CurrentFillPen and dropped
		/// whenever the fill brush is dropped, so it always reflects the latest fill colour.
		/// </summary>
		private Pen currentFillPen = null;
		/// <summary>
		/// Font, font brush and text outline pen are created lazily on first text use and discarded
		/// by SetStyle, so a style change takes effect on the next text draw.
		/// </summary>
		private Font currentFont = null;
		private Brush currentFontBrush = null;
		private Pen currentTextOutlinePen = null;
		/// <summary>
		/// Recorded by BeginPrinting and used only by PrintText when high-quality outlined text is
		/// drawn.
		/// </summary>
		private TextPaintingMode currentTextPaintingMode = TextPaintingMode.PaintEverything;
		private Pen currentPen = null;
		private bool debugMode = false;
        private bool disposed = false;
        /// <summary>
        /// Uniform scale applied as the base transform by SetScale; CopyFromBuffer also divides by
        /// it to cover the full target.
        /// </summary>
        private float renderingScale = 1.0f;
        private readonly GdiImageIconResourcePolicy iconResourcePolicy;
        private readonly GdiBitmapFileManager bitmapFileLoader;
        private readonly Valtenor.Common.FileSystem.IApplicationInfo applicationInfo;

		/// <summary>
		/// Graphics received from SetGraphics; SetDirectOutput restores `graphics` to it after
		/// buffer output.
		/// </summary>
		private Graphics outputGraphics = null;
		private Graphics graphics = null;
		/// <summary>
		/// Size of the output surface; buffers are prepared at this size, and SetGraphics clears
		/// all buffers when it changes.
		/// </summary>
		private int graphicsWidth = 0;
		private int graphicsHeight = 0;
		/// <summary>
		/// Set by SetQualityLevel; selects between the fast and high-quality code paths, and
		/// SetAntialiasing and SetFillBrush read it too.
		/// </summary>
		private bool highQualityLevel = false;
		private bool isInPathBufferingMode = false;
		private readonly IResourceFetcher resourceFetcher;
		/// <summary>
		/// Whether the Graphics held in `graphics` belongs to this painter and must be disposed
		/// when it is replaced or when the painter is disposed.
		/// </summary>
		private bool shouldBeDisposed = false;
		/// <summary>
		/// Format used by every DrawString and GraphicsPath.AddString call here; Dispose releases
		/// it.
		/// </summary>
		private StringFormat normalStringFormat;
		/// <summary>
		/// The painter's own style state. SetStyle merges into it through ApplyDiff, and
		/// UpdateStyle copies the few keys it handles; all pens, brushes and fonts are built from
		/// it.
		/// </summary>
		PaintStyling style = new PaintStyling();
		/// <summary>
		/// Icon resource whose image backs the current TextureBrush; it is kept while the brush
		/// exists and disposed when CreateTexturedBrush replaces it.
		/// </summary>
		IGdiImageIcon fillTextureImage = null;
		/// <summary>
		/// Named offscreen buffers; they are cleared when the output size changes and disposed with
		/// the painter.
		/// </summary>
		private GdiPainterBuffers painterBuffers = new GdiPainterBuffers();
    	/// <summary>
    	/// Names of buffers prepared since the last BeginPainting; a name missing here makes
    	/// SetOutputToBuffer prepare that buffer again on first use in a pass.
    	/// </summary>
    	private HashSet<string> initializedBuffers = new HashSet<string>();
		/// <summary>
		/// Static cache of Color values keyed by packed ARGB, shared by all painter instances;
		/// GetColor locks it for every access.
		/// </summary>
		private static Dictionary<int, Color> colorsCache = new Dictionary<int, Color>();
		private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(GdiPainter));

        #region Constructors
        /// <summary>
        /// Graphics painting primitives from GDI+.
        /// </summary>
        public GdiPainter(ITextMeasurer textMeasurer, ITextFormatter textFormatter, IResourceFetcher resourceFetcher,
            GdiImageIconResourcePolicy iconResourcePolicy, GdiBitmapFileManager bitmapFileLoader,
            Valtenor.Common.FileSystem.IApplicationInfo applicationInfo)
        {
            this.textMeasurer = textMeasurer;
            this.textFormatter = textFormatter;
			this.resourceFetcher = resourceFetcher;
            this.iconResourcePolicy = iconResourcePolicy;
            this.bitmapFileLoader = bitmapFileLoader;
            this.applicationInfo = applicationInfo;
			// This format serves all text drawing and is disposed in Dispose(bool).
			this.normalStringFormat = StringFormat.GenericTypographic;
        }
        #endregion

        #region IGdiPainter Members
        public String PainterId
        {
            get { return GdiPainterId; }
        }

        /// <summary>
        /// Indicates whether this painter needs double buffering. All new painters should need it (including this GDI one) and painting code elsewhere should be refactored to based on this property.
        /// </summary>
        public bool RequiresDoubleBuffering
        {
            // Always true for this painter.
            get { return true; }
        }

        public float RenderingScale
        {
            // Read only when SetScale runs (BeginPainting, SetOutputToBuffer, or any
            // ResetTransform), so a change takes effect at the next of those calls.
            get { return renderingScale; }
            set { renderingScale = value; }
        }

        /// <summary>
        /// Gets loader for bitmaps from files associated with the painter.
        /// </summary>
        public Valtenor.Rasters.IBitmapFileLoader BitmapFileLoader
        {
            get { return bitmapFileLoader; }
        }

        public bool DebugMode
        {
            get
            {
                return debugMode;
            }
            set
            {
                debugMode = value;
            }
        }

        /// <summary>
        /// This property should not be used by new code, only by out-dated legacy code.
        /// </summary>
        public Graphics Graphics
        {
            get { return graphics; }
        }

		public bool HighQualityLevel
		{
			get
			{
				return highQualityLevel;
			}
		}

		public void BeginPainting(bool highQuality, Valtenor.Geometry.Bounds2 viewBounds)
		{
			// Both calls act on the current `graphics`, so SetGraphics must have supplied one; the
			// scale is reset first, then the quality settings are applied.
			SetScale();
			SetQualityLevel(highQuality);
            // Forces every buffer to be prepared again on its first SetOutputToBuffer in this
            // painting pass.
            initializedBuffers.Clear();
		}
		#endregion

		public void BeginPrinting(TextPaintingMode textPaintingMode)
		{
			// Only records the mode; PrintText applies it to outlined text in high quality.
			currentTextPaintingMode = textPaintingMode;
		}

		public void Clear()
		{
			// Clearing happens only when the fill brush is a SolidBrush; with a hatch brush, a
			// texture brush or no brush, the surface is left unchanged.
			var brush = currentFillBrush as SolidBrush;
			if (brush != null)
			{
				graphics.Clear(brush.Color);
			}
		}

        /// <summary>
        /// Disposes of the object.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #region IPainter Members
        public void DrawIcon(string imageLocation, float width, Alignment horizontalAlignment, Alignment verticalAlignment,
            IEnumerable<ShapePlacement> placements)
        {
            // Null or empty locations draw nothing.
            if (string.IsNullOrEmpty(imageLocation))
            {
                return;
            }

            ResourceData resourceData = iconResourcePolicy.CreateResourceData(imageLocation);
            // The fetched resource is disposed when the using block ends, after every placement
            // has been drawn.
            using (IGdiImageIcon iconImageResource = resourceFetcher.FetchResource<IGdiImageIcon>(resourceData, iconResourcePolicy))
            {
                if (iconImageResource == null)
                {
                    return;
                }
                if (iconImageResource.IconImage == null)
                {
                    return;
                }

                // Keeps the aspect ratio. For example, a 32×16 image drawn at width 24 gives
                // scaleFactor 0.75 and height 12.
                float scaleFactor = width / iconImageResource.IconImage.Width;
                float height = iconImageResource.IconImage.Height * scaleFactor;
                
                foreach (ShapePlacement placement in placements)
                {
                    // The default offsets centre the image on the placement point; with the 24×12
                    // example this is (-12, -6). Near puts the top-left corner on the point, and
                    // Far puts the right or bottom edge there.
                    float placementX = -width / 2;
                    float placementY = -height / 2;

                    switch (horizontalAlignment)
                    {
                        case Alignment.Near:
                            placementX = 0;
                            break;
                        case Alignment.Far:
                            placementX = -width;
                            break;
                    }
                    switch (verticalAlignment)
                    {
                        case Alignment.Near:
                            placementY = 0;
                            break;
                        case Alignment.Far:
                            placementY = -height;
                            break;
                    }

                    // Translating before rotating makes the rotation turn around the placement
                    // point; ResetTransform then discards both transforms, leaving only the base
                    // scale.
                    graphics.TranslateTransform(placement.X, placement.Y);
                    float angle = placement.Rotation;
                    if (Valtenor.Geometry.MathExt.IsNotZero(angle))
                    {
                        graphics.RotateTransform(angle);
                    }

                    graphics.DrawImage(iconImageResource.IconImage, placementX, placementY, width, height);
                    ResetTransform();
                }
            }
        }

        /// <summary>
        /// Draws a bitmap.
        /// </summary>
        /// <param name="bitmap"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        public void DrawBitmap(Valtenor.Rasters.IBitmapRaster bitmap, float x, float y, float width, float height)
        {
            // Throws NotImplementedException if the raster's native bitmap is not a GdiBitmap.
            Bitmap gdiBitmap = GetBitmap(bitmap);
            // A negative width or height requests a mirrored image.
            if (width < 0 || height < 0)
            {
                // mirrored image
                if (applicationInfo.IsMono)
                {
                    // Mono code
                    graphics.TranslateTransform(x, y);

                    // Under Mono the axes are flipped by the sign and the image is drawn with
                    // positive sizes. With width -100, x is scaled by -1 and a 100-wide image
                    // drawn from 0 ends up mirrored, spanning x back to x-100.
                    int signWidth = Math.Sign(width);
                    int signHeight = Math.Sign(height);

                    graphics.ScaleTransform(signWidth, signHeight);
                    graphics.DrawImage(gdiBitmap, 0, 0, signWidth * width, signHeight * height);
                    ResetTransform();
                    return;
                }
            }

            // true Windows code for both mirrored and regular
            graphics.DrawImage(gdiBitmap, x, y, width, height);
        }

        public void DrawImageTiles(TilePlacements tiles)
        {
            if (tiles.Tiles.Count == 0)
            {
                return;
            }
            ImageAttributes imageAttributes = null;
            CompositingMode currentCompositingMode;
            try
            {
                // If reading CompositingMode throws ArgumentException, the error is logged and no
                // tile is drawn.
                currentCompositingMode = graphics.CompositingMode;
            }
            catch (ArgumentException exc)
            {
                log.Error("graphics.CompositingMode failed", exc);
                return;
            }
            
            try
            {
                // A colour matrix is built only when the intensity differs from 1; otherwise tiles
                // are drawn unchanged.
                if (!Valtenor.Geometry.MathExt.AlmostEquals(tiles.Intensity, 1d))
                {
                    imageAttributes = new ImageAttributes();

                    ColorMatrix colorMatrix = new ColorMatrix();
                    if (!tiles.DrawInBackground)
                    {
                        colorMatrix.Matrix00 = 1.0f;
                        colorMatrix.Matrix11 = 1.0f;
                        colorMatrix.Matrix22 = 1.0f;
                        // Foreground tiles keep their colours, and their alpha is scaled by the
                        // intensity; 0.6 draws them at 60% opacity.
                        colorMatrix.Matrix33 = (float)tiles.Intensity;
                        colorMatrix.Matrix44 = 1.0f;
                    }
                    else
                    {
                        // Background tiles blend over existing content and are lightened instead
                        // of made translucent.
                        graphics.CompositingMode = CompositingMode.SourceOver;
                        colorMatrix.Matrix00 = 1.0f;
                        colorMatrix.Matrix11 = 1.0f;
                        colorMatrix.Matrix22 = 1.0f;
                        colorMatrix.Matrix33 = 1.0f;

                        const float value = 1.0f;
                        // The translation row adds 1 - intensity to red, green and blue. At
                        // intensity 0.6 each channel gains 0.4, so black becomes about 102 out of
                        // 255. Adding 1 to alpha keeps tiles opaque, and Matrix44 must be 1 for
                        // the translation row to apply.
                        float compl = value - (float)tiles.Intensity;
                        colorMatrix.Matrix40 = compl;
                        colorMatrix.Matrix41 = compl;
                        colorMatrix.Matrix42 = compl;
                        colorMatrix.Matrix43 = value;
                        colorMatrix.Matrix44 = value;
                    }

                    imageAttributes.SetColorMatrix(colorMatrix);
                }

                CompositingQuality previousCompositingQuality = graphics.CompositingQuality;
                InterpolationMode previousInterpolationMode = graphics.InterpolationMode;
                PixelOffsetMode previousPixelOffsetMode = graphics.PixelOffsetMode;
                SmoothingMode previousSmoothingMode = graphics.SmoothingMode;
                // Background tiles are drawn with speed-oriented settings; the previous values are
                // restored after the loop.
                if (tiles.DrawInBackground)
                {
                    graphics.CompositingQuality = CompositingQuality.HighSpeed;
                    graphics.InterpolationMode = InterpolationMode.Low;
                    graphics.PixelOffsetMode = PixelOffsetMode.HighSpeed;
                    graphics.SmoothingMode = SmoothingMode.None;
                }

                foreach (TilePlacement placement in tiles.Tiles)
                {
                    Rectangle rectangle = new Rectangle(placement.ViewRectangle.X, placement.ViewRectangle.Y, placement.ViewRectangle.Width, placement.ViewRectangle.Height);
                    // The tile is cast to IBitmapRaster, so GetBitmap throws for any other native
                    // bitmap type.
                    Bitmap gdiBitmap = GetBitmap((Valtenor.Rasters.IBitmapRaster)placement.Tile);
                    // A null bitmap ends the whole call, not just this tile; the finally block
                    // still disposes the attributes.
                    if (gdiBitmap == null)
                    {
                        // fail silently when the bitmap is not available
                        return;
                    }
                    try
                    {
                        if (imageAttributes != null)
                        {
                            // With attributes, the source rectangle is fixed at 256×256 pixels
                            // starting at (1, 1), whatever the bitmap's actual size.
                            graphics.DrawImage(gdiBitmap, rectangle, 1, 1, 256, 256, GraphicsUnit.Pixel, imageAttributes);
                        }
                        else
                        {
                            graphics.DrawImage(gdiBitmap, rectangle);
                        }
                    }
                    catch (InvalidOperationException)
                    {
                        // can fail with Mono for some GDI+ bitmap formats
                    }
                }

                if (tiles.DrawInBackground)
                {
                    graphics.CompositingQuality = previousCompositingQuality;
                    graphics.InterpolationMode = previousInterpolationMode;
                    graphics.PixelOffsetMode = previousPixelOffsetMode;
                    graphics.SmoothingMode = previousSmoothingMode;
                }
                
                // Restores the compositing mode captured at the start, undoing the SourceOver
                // forced for background tiles.
                graphics.CompositingMode = currentCompositingMode;
            }
            finally
            {
                if (imageAttributes != null)
                {
                    imageAttributes.Dispose();
                }
            }
        }

		public void DrawLines(Valtenor.Geometry.IPointF2List points)
		{
			// Zero points draw nothing.
			if (points.PointsCount > 1)
			{
				PointF[] gdiPoints = ConvertToGdiPointsF(points);
				graphics.DrawLines(currentPen, gdiPoints);
			}
			else if (points.PointsCount == 1)
			{
				float x, y;
				points.GetPoint(0, out x, out y);
				// A single point becomes a zero-length line, so it still reaches GDI+; what
				// appears then depends on the pen.
				graphics.DrawLine(currentPen, x, y, x, y);
			}
		}

		public void DrawPath(PaintingPath path)
		{
		}

		public void DrawText(string text, float x, float y, float maxWidth, Alignment horizontalAlignment,
			 Alignment verticalAlignment)
		{
			// The font and brush must exist before the formatter measures the text or calls back
			// into this painter.
			PrepareFontRelatedResources();
			// The style's stretch is passed to the measurer and formatter so their layout matches
			// the stretched drawing.
			float fontStretch = style.Get("font-stretch", 1.0f);
			SetFontStretch(fontStretch);
			textFormatter.FormatText(text, x, y, maxWidth, horizontalAlignment, verticalAlignment, this);
		}

		/// <summary>
		/// Places the text glyph by glyph along a polyline. Each run of glyphs that fits on the
		/// current segment is drawn rotated to that segment, and the walker then advances by the
		/// length drawn.
		/// </summary>
		public void DrawText(string text, Valtenor.Geometry.IPointF2List points, float position, bool forwardDirection,
			float textCompression, float lineOffset, Alignment horizontalAlignment,
			Valtenor.Geometry.Algorithms.Polylines.Analysis.IPolylineAnalysis polylineAnalysis)
		{
			// At least one segment is needed.
			if (points.PointsCount < 2)
			{
				return;
			}

			PrepareFontRelatedResources();

			float fontStretch = style.Get("font-stretch", 1.0f);
			// The compression multiplies the style's stretch, so the measured widths below reflect
			// the compressed text.
			SetFontStretch(fontStretch * textCompression);

			// Callers can pass a ready analysis; otherwise one is built for these points.
			if (polylineAnalysis == null)
			{
				polylineAnalysis = new Valtenor.Geometry.Algorithms.Polylines.Analysis.PolylineAnalysis();
				polylineAnalysis.AnalyzePolyline(points);
			}

			float[] glyphWidths = textMeasurer.MeasureTextCharWidths(text);
			float totalTextWidth = TextMeasurementHelper.GetTotalTextWidth(glyphWidths);
			// Text longer than the whole polyline is not drawn at all.
			if (totalTextWidth > polylineAnalysis.PolylineLength)
			{
				return;
			}

			// position is a fraction of the polyline length. For length 200, position 0.5 and text
			// width 40, the start is 100 for Near, 80 for Center and 60 for Far.
			float startingDistance;
			switch (horizontalAlignment)
			{
				case Alignment.Near:
					startingDistance = position * polylineAnalysis.PolylineLength;
					break;

				case Alignment.Center:
					startingDistance = position * polylineAnalysis.PolylineLength - (totalTextWidth / 2);
					break;

				case Alignment.Far:
					startingDistance = position * polylineAnalysis.PolylineLength - totalTextWidth;
					break;

				default:
					throw new NotSupportedException();
			}
			// Backward text walks toward the start, so it begins at the far end of its span. The
			// Center example then starts at 120 and moves back to 80.
			if (!forwardDirection)
			{
				startingDistance += totalTextWidth;
			}

			Valtenor.Geometry.Algorithms.Polylines.Analysis.IPolylineWalker polylineWalker = polylineAnalysis.CreateWalker();
			bool isTextOutlined = style.IsTextOutlined();
			// Outlined text takes two passes, all outlines first and then all fills, so no glyph's
			// outline covers a neighbouring glyph's fill.
			int passCount = isTextOutlined ? 2 : 1;
			for (int pass = 0; pass < passCount; pass++)
			{
				TextPaintingMode textPaintingMode = TextPaintingMode.PaintEverything;
				if (passCount == 2)
				{
					if (pass == 0)
					{
						textPaintingMode = TextPaintingMode.PaintOutline;
					}
					else
					{
						textPaintingMode = TextPaintingMode.PaintInner;
					}
				}

				// Each pass restarts the walker at the same distance, so both passes put every
				// glyph in the same place.
				polylineWalker.MoveTo(startingDistance);

				for (int currentChar = 0; currentChar < text.Length; currentChar++)
				{
					float lineSegmentLeft;
					// Forward text has the rest of the segment ahead of it; backward text has only
					// the distance already covered within the segment.
					if (forwardDirection)
					{
						lineSegmentLeft = polylineWalker.LengthLeftOnSegment;
					}
					else
					{
						lineSegmentLeft = polylineWalker.CurrentOffsetWithinSegment;
					}
					int endingGlyph;
					// Stops at the first endingGlyph whose run from currentChar is wider than the
					// space left; the glyphs before it fit on this segment and are drawn together.
					for (endingGlyph = currentChar; endingGlyph < text.Length; endingGlyph++)
					{
						float segmentWidth = TextMeasurementHelper.GetTextSubstringWidth(glyphWidths, currentChar, endingGlyph);
						if (segmentWidth > lineSegmentLeft)
						{
							break;
						}
					}

					Valtenor.Geometry.PointF2 currentPoint = polylineWalker.CurrentPoint;
					float drawnLength;
					if (endingGlyph > currentChar)
					{
						drawnLength = DrawTextSubstringOnLineSegment(text, currentChar, endingGlyph - 1, glyphWidths, currentPoint, polylineWalker.CurrentAngle, lineOffset, forwardDirection, textPaintingMode);
						// After the loop's increment, the next run starts with the first glyph
						// that did not fit.
						currentChar = endingGlyph - 1;
					}
					else
					{
						// No glyph fits here. On the last segment (forward) or the first segment
						// (backward) there is nowhere to continue, so this pass ends and the
						// remaining glyphs are not drawn.
						bool breakLoop = false;
						if (forwardDirection)
						{
							breakLoop = polylineWalker.CurrentSegment == polylineAnalysis.SegmentsCount - 1;
						}
						else
						{
							breakLoop = polylineWalker.CurrentSegment == 0;
						}
						if (breakLoop)
						{
							break;
						}

						float angle = polylineWalker.CurrentAngle;
						// Otherwise the single glyph is drawn anyway, overhanging the segment end,
						// so the walk keeps moving.
						drawnLength = DrawTextSubstringOnLineSegment(text, currentChar, currentChar, glyphWidths, currentPoint, angle, lineOffset, forwardDirection, textPaintingMode);
					}

					// Moves by the length drawn; backward text moves toward the polyline start.
					polylineWalker.MoveBy(forwardDirection ? drawnLength : -drawnLength);
				}
			}
		}

		public void EndPainting()
		{
            // Flushes whatever `graphics` currently points at, which is a buffer unless
            // SetDirectOutput was called.
            graphics.Flush();
		}

		public void CopyFromBuffer(string bufferName)
		{
			// An unknown buffer name draws nothing.
			if (painterBuffers.ContainsBuffer(bufferName))
			{
				GdiPainterBuffer buffer = painterBuffers.GetBuffer(bufferName);
				// The buffer's bitmap covers the whole target. Sizes are divided by the rendering
				// scale because the scale transform is active: an 800×600 target at scale 2 is
				// drawn as 400×300 user units, which the transform maps back to 800×600 pixels.
				graphics.DrawImage(buffer.Bitmap, 0, 0, graphicsWidth / this.renderingScale, graphicsHeight / this.renderingScale);
			}
		}

		public void EndPathBuffering()
		{
			// Throws unless the painter is in path buffering mode.
			if (!isInPathBufferingMode)
			{
				throw new InvalidOperationException("The painter is not the buffering mode.");
			}
			isInPathBufferingMode = false;
		}

		public void EndPrinting()
		{
		}

		public void PaintEllipse(PaintOperation operation, float x, float y, float width, float height)
		{
			// With FillAndOutline the fill is drawn first, so the outline lies on top.
			if (operation == PaintOperation.Fill || operation == PaintOperation.FillAndOutline)
			{
				graphics.FillEllipse(currentFillBrush, x, y, width, height);
			}
			if (operation == PaintOperation.Outline || operation == PaintOperation.FillAndOutline)
			{
				graphics.DrawEllipse(currentPen, x, y, width, height);
			}
		}

		/// <summary>
		/// Combines the three style flags; for example, bold plus underlined gives Bold |
		/// Underline.
		/// </summary>
		public static FontStyle PaintStylingToFontStyle(PaintStyling style)
		{
			FontStyle fontStyle = FontStyle.Regular;
			if (style.Get("font-bold", false))
			{
				fontStyle |= FontStyle.Bold;
			}
			if (style.Get("font-italic", false))
			{
				fontStyle |= FontStyle.Italic;
			}
			if (style.Get("font-underlined", false))
			{
				fontStyle |= FontStyle.Underline;
			}
			return fontStyle;
		}

		[SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily")]
		public void PaintMultipolygon(PaintOperation operation, PaintingPath path)
		{
			// All rings go into one GraphicsPath. Its default alternate fill mode leaves the areas
			// where inner and outer rings overlap unfilled, which produces holes.
			using (GraphicsPath gdiPath = new GraphicsPath())
			{
				bool pathHasShapes = false;
				foreach (IPaintingPathAction action in path.Actions)
				{
					if (action is OuterPolygonPathAction)
					{
						OuterPolygonPathAction polygonAction = (OuterPolygonPathAction)action;
						// Rings with fewer than three points are skipped; if none remain, nothing
						// is painted.
						if (polygonAction.Points.PointsCount >= 3)
						{
							PointF[] gdiPoints = ConvertToGdiPointsF(polygonAction.Points);
							gdiPath.AddPolygon(gdiPoints);
							pathHasShapes = true;
						}
					}
					else if (action is InnerPolygonPathAction)
					{
						InnerPolygonPathAction polygonAction = (InnerPolygonPathAction)action;
						if (polygonAction.Points.PointsCount >= 3)
						{
							PointF[] gdiPoints = ConvertToGdiPointsF(polygonAction.Points);
							gdiPath.AddPolygon(gdiPoints);
							pathHasShapes = true;
						}
					}
					else
					{
						// Any action other than an outer or inner polygon throws.
						throw new NotImplementedException();
					}
				}

				if (!pathHasShapes)
				{
					return;
				}

				// In low quality a fill operation never draws the outline, even for
				// FillAndOutline. A translucent solid brush is replaced by a thin outline in the
				// fill colour, and only pure outline operations use the line pen.
				if (!HighQualityLevel)
				{
					if (operation == PaintOperation.Fill || operation == PaintOperation.FillAndOutline)
					{
						if (IsTransparentBrush)
						{
							graphics.DrawPath(CurrentFillPen, gdiPath);
						}
						else
						{
							graphics.FillPath(currentFillBrush, gdiPath);
						}
					}
					else
					{
						graphics.DrawPath(currentPen, gdiPath);
					}
				}
				else
				{
					// In high quality the fill is drawn first and the outline on top of it.
					if (operation == PaintOperation.Fill || operation == PaintOperation.FillAndOutline)
					{
						graphics.FillPath(currentFillBrush, gdiPath);
					}
					if (operation == PaintOperation.Outline || operation == PaintOperation.FillAndOutline)
					{
						graphics.DrawPath(currentPen, gdiPath);
					}
				}
			}
		}

		public void PaintPolygon(PaintOperation operation, Valtenor.Geometry.IPointF2List points)
		{
			// Fewer than three points draw nothing.
			if (points.PointsCount > 2)
			{
				PointF[] gdiPoints = ConvertToGdiPointsF(points);
				PaintPolygon(operation, gdiPoints);
			}
		}

		public void PaintRectangle(PaintOperation operation, float x, float y, float width, float height)
		{
			if (operation == PaintOperation.Fill || operation == PaintOperation.FillAndOutline)
			{
				graphics.FillRectangle(currentFillBrush, x, y, width, height);
			}
			if (operation == PaintOperation.Outline || operation == PaintOperation.FillAndOutline)
			{
				graphics.DrawRectangle(currentPen, x, y, width, height);
			}
		}

		[SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily")]
		public void PaintShapes(PaintOperation operation, IShape shape, IEnumerable<ShapePlacement> placements)
		{
			// The shape's geometry is computed once and then reused at every placement.
			RectangleF rectangle = new RectangleF();
			GdiCustomShapePainter gdiCustomShapePainter = null;

            // Paint a shape
			if (shape is Shapes.RectangleShape)
			{
				Shapes.RectangleShape rect = (Shapes.RectangleShape)shape;
				rectangle = new RectangleF(rect.X, rect.Y, rect.Width, rect.Height);
			}
			else if (shape is Shapes.EllipseShape)
			{
				Shapes.EllipseShape ellipse = (Shapes.EllipseShape)shape;
				// The centre and radii become a bounding box. For example, a centre of (10, 5)
				// with RX 4 and RY 2 gives the box (6, 3, 8, 4).
				rectangle = new RectangleF(ellipse.X - ellipse.RX, ellipse.Y - ellipse.RY, ellipse.RX * 2, ellipse.RY * 2);
			}
			else if (shape is Shapes.CustomShape)
			{
				// Custom shapes are drawn without an outline when the line style is None; they use
				// the current fill brush and ignore the operation argument.
				Pen customShapeOutlinePen = (DashStyle)style.Get("line-style", DashStyle.Solid) != DashStyle.None ? currentPen : null;
				gdiCustomShapePainter = new GdiCustomShapePainter((Shapes.CustomShape)shape, graphics, currentFillBrush, customShapeOutlinePen);
			}

			try
			{
				foreach (ShapePlacement placement in placements)
				{
					graphics.TranslateTransform(placement.X, placement.Y);

					// The shape's own rotation adds to each placement's rotation, and the shape
					// turns around the placement point.
					float angle = shape.Rotation + placement.Rotation;
					if (Valtenor.Geometry.MathExt.IsNotZero(angle))
					{
						graphics.RotateTransform(angle);
					}

					// Other shape types get the transforms but draw nothing.
					if (shape is Shapes.CustomShape)
					{
						gdiCustomShapePainter.PaintShape();
					}
					else if (shape is Shapes.RectangleShape)
					{
						this.PaintRectangleShape(operation, rectangle);
					}
					else if (shape is Shapes.EllipseShape)
					{
						this.PaintEllipseShape(operation, rectangle);
					}

					ResetTransform();
				}
			}
			finally
			{
				// The custom shape painter is disposed even if drawing throws.
				if (gdiCustomShapePainter != null)
				{
					gdiCustomShapePainter.Dispose();
				}
			}
		}

		public void PrintText(string text, float x, float y, float width, float height)
		{
			// Skips text that lies far outside the clip area. Text whose right edge is more than
			// 1000 units left of the origin is skipped, and so is text that starts more than 1000
			// units past the clip width. For example, with a clip width of 800, x = 1900 is
			// skipped. Only 200 units of margin are allowed above the top.
			if (x + width + 1000 < 0
				|| x - graphics.ClipBounds.Width > 1000
				|| y + height + 200 < 0
				|| y - graphics.ClipBounds.Height > 1000)
			{
				return;
			}

			// Uses currentFont and currentFontBrush as they are; the DrawText overloads create
			// them before any layout starts.
			if (!highQualityLevel)
			{
				float fontStretch = style.Get("font-stretch", 1.0f);
				// In low quality, unstretched text is drawn directly; stretched text uses a
				// horizontal scale transform around its own origin.
				if (Valtenor.Geometry.MathExt.AlmostEquals(fontStretch, 1f))
				{
					graphics.DrawString(text, currentFont, currentFontBrush, x, y, normalStringFormat);
					if (debugMode)
					{
						graphics.DrawRectangle(Pens.Red, x, y, width, 30f);
					}
				}
				else
				{
					graphics.TranslateTransform(x, y);
					graphics.ScaleTransform(fontStretch, 1);
					graphics.DrawString(text, currentFont, currentFontBrush, 0, 0, normalStringFormat);
					ResetTransform();
				}
			}
			else
			{
				// In high quality the text becomes a filled glyph path. Outlined text uses the
				// mode recorded by BeginPrinting.
				if (style.IsTextOutlined())
				{
					DrawOutlinedText(text, x, y, width, true, currentTextPaintingMode);
				}
				else
				{
					DrawNonOutlinedText(text, x, y, width, true);
				}
			}
		}

		public void PrintChar(char chr, float x, float y, float width, float height)
		{
			PrintText(chr.ToString(), x, y, width, height);
		}

		public void BeginLayer(string layerName)
		{
		}

		public bool SupportsOutputBuffering
		{
			get { return true; }
		}

		public void BeginGroup(string groupName, PaintStyling style)
		{
			// The group's style becomes the painter's current style.
			SetStyle(style);
		}
		#endregion

		#region IGdiPainter Members
		public GdiPainterBuffer GetBuffer(string bufferName)
		{
			return painterBuffers.GetBuffer(bufferName);
		}

		public bool HasBuffer(string bufferName)
		{
			return painterBuffers.ContainsBuffer(bufferName);
		}

		/// <summary>
		/// This method should not be use explicitly outside of the Karta.Painting. The reason for this is that the method will be removed when we refactor GDI painter in the future.
		/// </summary>
		/// <param name="graphics"></param>
		/// <param name="width"></param>
		/// <param name="height"></param>
		/// <param name="shouldBeDisposed"></param>
		public void SetGraphics(Graphics graphics, int width, int height, bool shouldBeDisposed)
		{
			// Buffers were prepared at the old size, so a size change discards all of them.
			if (this.graphicsWidth != width || this.graphicsHeight != height)
			{
				painterBuffers.Clear();
			}

			outputGraphics = graphics;
			graphicsWidth = width;
			graphicsHeight = height;

			// The previous Graphics is disposed only if the previous call marked it as owned; the
			// new ownership flag is stored only after that.
			if ((this.graphics != graphics))
			{
				DisposeOfGraphicsIfNeeded();
				this.graphics = graphics;
			}
			this.shouldBeDisposed = shouldBeDisposed;
		}

		public void SetDirectOutput()
		{
			// Does not reapply the scale or quality; the output Graphics keeps the state it
			// already had.
			graphics = outputGraphics;
		}

		public void SetOutputToBuffer(string bufferName)
		{
            // A buffer is prepared if it has not been used in this pass or does not exist;
            // otherwise the existing buffer and its contents are reused.
            bool reinitializeBuffer = !initializedBuffers.Contains(bufferName);
            if (!painterBuffers.ContainsBuffer(bufferName))
            {
                reinitializeBuffer = true;
            }
            if (reinitializeBuffer)
            {
                currentBuffer = painterBuffers.PrepareBuffer(bufferName, graphicsWidth, graphicsHeight);
                initializedBuffers.Add(bufferName);
            }
            else
            {
                currentBuffer = painterBuffers.GetBuffer(bufferName);
            }
			graphics = currentBuffer.Graphics;
			// Each Graphics has its own transform and quality state, so both are applied to the
			// buffer's Graphics.
			SetScale();
			SetQualityLevel(highQualityLevel);
		}

		/// <summary>
		/// Applies only the pen's caps, dash style and width by changing the existing pen in place.
		/// Every other dirty key is skipped and not copied into the painter's style. currentPen
		/// must already exist, so SetStyle must have run first.
		/// </summary>
		public void UpdateStyle(PaintStyling style)
		{
			List<string> dirtyProperties = new List<string>(style.DirtyProperties);
			foreach (string key in dirtyProperties)
			{
				switch (key)
				{
					case "line-end-cap":
						currentPen.EndCap = ConvertToGdiLineCap(style.Get("line-end-cap", LineCap.None));
						break;

					case "line-start-cap":
						currentPen.StartCap = ConvertToGdiLineCap(style.Get("line-start-cap", LineCap.None));
						break;

					case "line-style":
						SetPenDashStyle(currentPen, style.Get("line-style", DashStyle.Solid), style.Get("line-dashes", new float[] { }));
						break;

					case "pen-width":
						currentPen.Width = style.Get("pen-width", 1.0f);
						break;

					default:
						continue;
				}
				this.style.Set(key, style.Get(key));
			}
			// Marks both styles clean, so the next diff carries only later changes.
			this.style.MarkAllClean();
			style.MarkAllClean();
		}
		#endregion

		public static PointF[] ConvertAndScaleToGdiPointsF(Valtenor.Geometry.IPointF2 startingPoint, Valtenor.Geometry.IPointF2List points, float xScale, float yScale)
		{
			// An optional starting point is put first and the other indices shift by one. For
			// example, start (1, 2), points [(3, 4)] and scales 2 and 3 give [(2, 6), (6, 12)].
			int offset = startingPoint != null ? 1 : 0;
			PointF[] gdiPoints = new PointF[points.PointsCount + offset];
			if (startingPoint != null)
			{
				gdiPoints[0] = new PointF(startingPoint.X * xScale, startingPoint.Y * yScale);
			}
			points.ForEachPoint((int i, float x, float y) =>
			{
				gdiPoints[i + offset] = new PointF(x * xScale, y * yScale);
			});
			return gdiPoints;
		}

		public static Color GetColor(int colorRgbValue, float opacity)
		{
			// Opacity 1 gives alpha 255. Otherwise alpha is round(opacity * 255): 0.5 gives 127.5,
			// which rounds to 128. Only the low 24 bits of the input are kept as RGB, so any alpha
			// in the input is ignored.
			int color = (255 << 24);
			if (!Valtenor.Geometry.MathExt.AlmostEquals(opacity, 1f))
			{
				color = (int)Math.Round(opacity * 255) << 24;
			}
			color |= colorRgbValue & 0xFFFFFF;
            // The cache is static and shared, so every lookup and insert happens under the lock;
            // it gains one entry per distinct ARGB value.
            lock (colorsCache)
            {
                if (!colorsCache.ContainsKey(color))
                {
                    colorsCache[color] = System.Drawing.Color.FromArgb(color);
                }
                return colorsCache[color];
            }
		}

		public static void SetPenDashStyle(Pen pen, DashStyle style, float[] lineDashes)
		{
			// Custom patterns are in GDI+ pen-width units: DashLong is 6 on and 6 off, and
			// Dash8To2 is 8 on and 2 off. Custom uses the style's dash array as given. Any other
			// value, including None, gives a solid line.
			switch (style)
			{
                case DashStyle.Dash:
                    pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                    break;
                case DashStyle.DashDot:
                    pen.DashStyle = System.Drawing.Drawing2D.DashStyle.DashDot;
                    break;
                case DashStyle.DashDotDot:
                    pen.DashStyle = System.Drawing.Drawing2D.DashStyle.DashDotDot;
                    break;
                case DashStyle.Dot:
                    pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
                    break;
                case DashStyle.DashLong:
                    pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Custom;
                    pen.DashPattern = new float[] { 6.0f, 6.0f };
                    break;
                case DashStyle.Dash8To2:
                    pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Custom;
                    pen.DashPattern = new float[] { 8.0f, 2.0f };
                    break;
                case DashStyle.Dash10To2:
                    pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Custom;
                    pen.DashPattern = new float[] { 10.0f, 2.0f };
                    break;
				case DashStyle.Custom:
					pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Custom;
					pen.DashPattern = lineDashes;
					break;
				default:
					pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
					break;
			}
		}

		/// <summary>
		/// Gets the thin pen used to draw fills with a transparent brush in low quality mode.
		/// </summary>
		protected Pen CurrentFillPen
		{
			get
			{
				// Built from the fill colour at width 0.5; DisposeOfFillBrush drops it, so it
				// follows the latest style.
				if (this.currentFillPen == null)
				{
					var color = GetColor((int)style.Get("fill-color", 0), (float)style.Get("fill-opacity", 1.0f));
					this.currentFillPen = new Pen(color, 0.5f);
				}
				return this.currentFillPen;
			}
		}

		protected static PointF[] ConvertToGdiPointsF(Valtenor.Geometry.IPointF2List points)
		{
			PointF[] gdiPoints = new PointF[points.PointsCount];
			points.ForEachPoint((int i, float x, float y) =>
			{
				gdiPoints[i] = new PointF(x, y);
			});
			return gdiPoints;
		}

		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		protected Bitmap GetBitmap(Valtenor.Geometry.Rasters.BitmapResource bitmapResource)
		{
			// A resource that does not yet hold a GdiBitmap is loaded first. Load failures return
			// null, and the cast below assumes a successful load leaves a GdiBitmap.
			if (!(bitmapResource.Bitmap is GdiBitmap))
			{
                try
                {
				    bitmapFileLoader.Load(bitmapResource);
                }
                catch (Exception)
                {
                    // fail silently for now when bitmap file can't be loaded (file manager logs)
                    return null;
                }
			}
			return ((GdiBitmap)bitmapResource.Bitmap).Bitmap;
		}

		[SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
		protected Bitmap GetBitmap(Valtenor.Rasters.IBitmapRaster bitmapResource)
		{
			// Only GdiBitmap rasters are supported.
			if (!(bitmapResource.NativeBitmap is GdiBitmap))
			{
				throw new NotImplementedException();
			}
			return ((GdiBitmap)bitmapResource.NativeBitmap).Bitmap;
		}

		/// <summary>
		/// Draws in the current transformed space, so PaintShapes' translation and rotation place
		/// the bounds.
		/// </summary>
		protected void PaintEllipseShape(PaintOperation operation, RectangleF bounds)
		{
			if (operation == PaintOperation.Fill || operation == PaintOperation.FillAndOutline)
			{
				graphics.FillEllipse(this.currentFillBrush, bounds);
			}
			if (operation == PaintOperation.Outline || operation == PaintOperation.FillAndOutline)
			{
				graphics.DrawEllipse(this.currentPen, bounds);
			}
		}

		protected void PaintRectangleShape(PaintOperation operation, RectangleF bounds)
		{
			if (operation == PaintOperation.Fill || operation == PaintOperation.FillAndOutline)
			{
				graphics.FillRectangle(this.currentFillBrush, bounds);
			}
			if (operation == PaintOperation.Outline || operation == PaintOperation.FillAndOutline)
			{
				graphics.DrawRectangle(this.currentPen, bounds.X, bounds.Y, bounds.Width, bounds.Height);
			}
		}

		[SuppressMessage("Microsoft.Usage", "CA2213:DisposableFieldsShouldBeDisposed", MessageId = "currentBufferingPath")]
		protected virtual void Dispose(bool disposing)
		{
			// Later calls do nothing. The Graphics is disposed only if it is owned, and the text
			// measurer and buffers are disposed with the painter.
			if (!disposed)
			{
				if (disposing)
				{
					DisposeOfFillBrush();
					DisposeOfFont();
					DisposeOfFontBrush();
					DisposeOfStringFormat();
					DisposeOfPen();
					DisposeOfTextOutlinePen();

					DisposeOfGraphicsIfNeeded();

					if (textMeasurer != null)
					{
						textMeasurer.Dispose();
					}

					painterBuffers.Dispose();
				}

				disposed = true;
			}
		}

		private bool IsTransparentBrush
		{
			// True only for a SolidBrush with alpha below 255; hatch, texture and missing brushes
			// count as opaque.
			get
			{
				if (currentFillBrush == null)
				{
					return false;
				}
				var solidBrush = currentFillBrush as SolidBrush;
				if (solidBrush == null)
				{
					return false;
				}
				return solidBrush.Color.A < 255;
			}
		}

		private void SetStyle(PaintStyling style)
		{
			// The diff must be merged first, because every setter below reads this.style.
			this.style.ApplyDiff(style);
			// The pen and fill brush are rebuilt at once, while the font resources are only
			// dropped and are rebuilt on the next text draw.
			SetAntialiasing();
			SetPen();
			SetFillBrush();
			DisposeOfFont();
			DisposeOfFontBrush();
			DisposeOfTextOutlinePen();

			this.style.MarkAllClean();
            style.MarkAllClean();
		}

		private static System.Drawing.Drawing2D.LineCap ConvertToGdiLineCap(LineCap lineCap)
		{
			switch (lineCap)
			{
				// None and any unknown value map to a flat cap.
				case LineCap.None:
				default:
					return System.Drawing.Drawing2D.LineCap.Flat;

				case LineCap.Round:
					return System.Drawing.Drawing2D.LineCap.Round;

				case LineCap.Square:
					return System.Drawing.Drawing2D.LineCap.Square;

				case LineCap.Triangle:
					return System.Drawing.Drawing2D.LineCap.Triangle;
			}
		}

		private void SetAntialiasing()
		{
			bool requestedAntialiasing = this.style.IsAntialiased();
			// Antialiasing needs both high quality and the style's request; an ArgumentException
			// from the Graphics is logged and the previous settings remain.
			bool useAntialiasing = this.highQualityLevel && requestedAntialiasing;
			try
			{
				this.graphics.SmoothingMode = (useAntialiasing ? System.Drawing.Drawing2D.SmoothingMode.HighQuality : System.Drawing.Drawing2D.SmoothingMode.None);
				this.graphics.TextRenderingHint = (useAntialiasing ? System.Drawing.Text.TextRenderingHint.ClearTypeGridFit : System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit);
			}
			catch (System.ArgumentException exc)
			{
				log.ErrorFormat("SetAliasing() failed (useAntialiasing={0}), reason: {1}", useAntialiasing, exc);
			}
		}

		private void SetPen()
		{
			DisposeOfPen();

			// A hatched style gives a pen backed by a HatchBrush; otherwise a plain pen is built
			// from the pen colour and width.
			HatchStyle hatchStyle = (HatchStyle)this.style.Get("line-hatch", HatchStyle.Solid);
			if ((hatchStyle != HatchStyle.Solid))
			{
				SetHatchedPen(hatchStyle);
			}
			else
			{
				this.currentPen = new Pen(
					GetColor((int)this.style.Get("pen-color", 0), (float)this.style.Get("pen-opacity", 1.0f)),
					(float)this.style.Get("pen-width", 1.0f));
			}

			// Unknown joins fall back to Miter.
			switch ((LineJoin)this.style.Get("line-join", LineJoin.Miter))
			{
				case LineJoin.Bevel:
					currentPen.LineJoin = System.Drawing.Drawing2D.LineJoin.Bevel;
					break;

				case LineJoin.Round:
					currentPen.LineJoin = System.Drawing.Drawing2D.LineJoin.Round;
					break;

				case LineJoin.Miter:
				default:
					currentPen.LineJoin = System.Drawing.Drawing2D.LineJoin.Miter;
					break;
			}

			currentPen.StartCap = ConvertToGdiLineCap(this.style.Get("line-start-cap", LineCap.None));
			currentPen.EndCap = ConvertToGdiLineCap(this.style.Get("line-end-cap", LineCap.None));

			SetPenDashStyle(currentPen, this.style.Get("line-style", DashStyle.Solid), this.style.Get("line-dashes", new float[] { }));
		}

		private void SetHatchedPen(HatchStyle hatchStyle)
		{
			System.Drawing.Drawing2D.HatchStyle gdiHatchStyle = TranslateToGdiHatchStyle(hatchStyle);
			Color penColor = GetColor((int)this.style.Get("pen-color", 0), (float)this.style.Get("pen-opacity", 1.0f));
			Color hatchColor = GetColor((int)this.style.Get("line-hatch-color", 0), (float)this.style.Get("line-hatch-opacity", 1.0f));
			// The pen colour is the hatch foreground and the hatch colour is the background.
			HatchBrush brush = new HatchBrush(gdiHatchStyle, penColor, hatchColor);
			currentPen = new Pen(brush, (float)this.style.Get("pen-width", 1.0f));
		}

		private void SetFillBrush()
		{
			DisposeOfFillBrush();
			Color fillColor = GetColor((int)this.style.Get("fill-color", 0), (float)this.style.Get("fill-opacity", 1.0f));

			bool createdBrush = false;
			// A solid hatch means a plain or textured fill. A texture is tried only in high
			// quality with a non-empty location, and if it cannot be created the solid fill colour
			// is used.
			if (((HatchStyle)this.style.Get("fill-hatch", HatchStyle.Solid)) == HatchStyle.Solid)
			{
				createdBrush = true;
				if ((!String.IsNullOrEmpty(style.Get("fill-texture-image", ResourceLocation.Empty).Location) && highQualityLevel))
				{
					createdBrush = !CreateTexturedBrush();
				}
				if (createdBrush)
				{
					currentFillBrush = new SolidBrush(fillColor);
				}
			}
			else
			{
				CreateHatchedBrush(fillColor);
			}
		}

		private void CreateFont()
		{
			FontStyle fontStyle = PaintStylingToFontStyle(this.style);
			// Defaults to Arial at 8. GraphicsUnit.Pixel makes the size a pixel size, not a point
			// size.
			currentFont = new Font(this.style.Get("font-family", "Arial"), this.style.Get("font-size", 8.0f), fontStyle, GraphicsUnit.Pixel);
		}

		private void CreateFontBrush()
		{
			Color fontColor = GetColor((int)this.style.Get("font-color", 0), (float)this.style.Get("font-opacity", 1.0f));
			currentFontBrush = new SolidBrush(fontColor);
		}

		private void CreateHatchedBrush(Color fillColor)
		{
			System.Drawing.Drawing2D.HatchStyle gdiHatchStyle = TranslateToGdiHatchStyle((HatchStyle)this.style.Get("fill-hatch", HatchStyle.Solid));
			Color hatchColor = GetColor((int)this.style.Get("fill-hatch-color", 0), (float)this.style.Get("fill-hatch-opacity", 1.0f));
			// The fill colour is the hatch foreground and the fill hatch colour is the background.
			HatchBrush brush = new HatchBrush(gdiHatchStyle, fillColor, hatchColor);
			currentFillBrush = brush;
		}

		private static System.Drawing.Drawing2D.HatchStyle TranslateToGdiHatchStyle(HatchStyle hatchStyle)
		{
			switch (hatchStyle)
			{
				case HatchStyle.Solid:
					// Solid has no GDI+ hatch; callers call this method only for non-solid styles.
					throw new InvalidOperationException();

				case HatchStyle.Horizontal:
					return System.Drawing.Drawing2D.HatchStyle.Horizontal;

				case HatchStyle.Vertical:
					return System.Drawing.Drawing2D.HatchStyle.Vertical;

				case HatchStyle.Nwse:
					return System.Drawing.Drawing2D.HatchStyle.ForwardDiagonal;

				case HatchStyle.Swne:
					return System.Drawing.Drawing2D.HatchStyle.BackwardDiagonal;

				case HatchStyle.Cross:
					return System.Drawing.Drawing2D.HatchStyle.Cross;

				case HatchStyle.DiagonalCross:
					return System.Drawing.Drawing2D.HatchStyle.DiagonalCross;

				default:
					throw new NotImplementedException();
			}
		}

		private bool CreateTexturedBrush()
		{
			ResourceData resourceData = iconResourcePolicy.CreateResourceData(style.Get("fill-texture-image", ResourceLocation.Empty).Location);
			// The previous texture image is disposed before a new one is fetched.
			if (fillTextureImage != null)
			{
				fillTextureImage.Dispose();
				fillTextureImage = null;
			}
			fillTextureImage = resourceFetcher.FetchResource<IGdiImageIcon>(resourceData, iconResourcePolicy);
			// A missing resource or image returns false, and SetFillBrush then uses a solid brush.
			if (fillTextureImage == null || fillTextureImage.IconImage == null)
			{
				return false;
			}
			currentFillBrush = new TextureBrush(fillTextureImage.IconImage, WrapMode.Tile);
			return true;
		}

		private void DisposeOfGraphicsIfNeeded()
		{
			// Only an owned Graphics is disposed; the field is then cleared.
			if (shouldBeDisposed && (graphics != null))
			{
				graphics.Dispose();
				graphics = null;
			}
		}

		private void DisposeOfFillBrush()
		{
			if (currentFillBrush != null)
			{
				currentFillBrush.Dispose();
				currentFillBrush = null;
			}
			// The fill pen is dropped together with the brush so it is rebuilt from the new fill
			// colour.
			if (currentFillPen != null)
			{
				currentFillPen.Dispose();
				currentFillPen = null;
			}
		}

		private void DisposeOfFont()
		{
			if (currentFont != null)
			{
				currentFont.Dispose();
				currentFont = null;
			}
		}

		private void DisposeOfFontBrush()
		{
			if (currentFontBrush != null)
			{
				currentFontBrush.Dispose();
				currentFontBrush = null;
			}
		}

		private void DisposeOfPen()
		{
			if (currentPen != null)
			{
				currentPen.Dispose();
				currentPen = null;
			}
		}

		private void DisposeOfTextOutlinePen()
		{
			if (currentTextOutlinePen != null)
			{
				currentTextOutlinePen.Dispose();
				currentTextOutlinePen = null;
			}
		}

		private void DisposeOfStringFormat()
		{
			if (normalStringFormat != null)
			{
				normalStringFormat.Dispose();
				normalStringFormat = null;
			}
		}

		private void DrawNonOutlinedText(string text, float x, float y, float width, bool doTransform)
		{
			using (GraphicsPath gdiPath = new GraphicsPath())
			{
				// With doTransform, the path is built at the origin after translating to (x, y)
				// and stretching horizontally. Without it, the caller's transform is used as it
				// stands and the path is placed at (x, y).
				if (doTransform)
				{
					graphics.TranslateTransform(x, y);
					try
					{
						graphics.ScaleTransform(style.Get("font-stretch", 1.0f), 1);
					}
					catch (ArgumentException exc)
					{
						Console.WriteLine(exc);
					}
				}
				// The font size is truncated to an integer before being used as the em size, so
				// 10.7 becomes 10.
				gdiPath.AddString(text, currentFont.FontFamily, (int)currentFont.Style, (int)(currentFont.Size * 1), doTransform ? new PointF(0, 0) : new PointF(x, y), normalStringFormat);
				graphics.FillPath(currentFontBrush, gdiPath);
				if (doTransform)
				{
					ResetTransform();
				}
				// Debug mode marks the text's box with a red rectangle 30 units high.
				if (debugMode)
				{
					graphics.DrawRectangle(Pens.Red, x, y, width, 30f);
				}
			}
		}

		private void DrawOutlinedText(string text, float x, float y, float width, bool doTransform, TextPaintingMode textPaintingMode)
		{
			using (GraphicsPath gdiPath = new GraphicsPath())
			{
				if (doTransform)
				{
					graphics.TranslateTransform(x, y);
					try
					{
						graphics.ScaleTransform(style.Get("font-stretch", 1.0f), 1);
					}
					catch (ArgumentException exc)
					{
						Console.WriteLine(exc);
					}
				}
				gdiPath.AddString(text, currentFont.FontFamily, (int)currentFont.Style, (int)(currentFont.Size * 1), doTransform ? new PointF(0, 0) : new PointF(x, y), normalStringFormat);

				// The mode selects outline only, fill only or both; the outline is drawn before
				// the fill, so the fill covers the inner half of the stroke.
				if (textPaintingMode == TextPaintingMode.PaintEverything || textPaintingMode == TextPaintingMode.PaintOutline)
				{
					if (currentTextOutlinePen == null)
					{
						// Created once per style; the default colour value has all bits set, so
						// its RGB part is white, and bevel joins are used.
						currentTextOutlinePen = new Pen(
							GetColor((int)style.Get("text-outline-color", unchecked((int)0xffffffff)), (float)style.Get("text-outline-opacity", 1.0f)),
							(float)style.Get("text-outline-width", 0.0f));
						currentTextOutlinePen.LineJoin = System.Drawing.Drawing2D.LineJoin.Bevel;
					}
					try
					{
						graphics.DrawPath(currentTextOutlinePen, gdiPath);
					}
					catch (Exception exc)
					{
						string message = string.Format(CultureInfo.InvariantCulture, "DrawPath failed for text '{0}'", text);
						log.Error(message, exc);
						throw;
					}
				}

				if (textPaintingMode == TextPaintingMode.PaintEverything || textPaintingMode == TextPaintingMode.PaintInner)
				{
					graphics.FillPath(currentFontBrush, gdiPath);
				}

				if (doTransform)
				{
					ResetTransform();
				}
				if (debugMode)
				{
					graphics.DrawRectangle(Pens.Red, x, y, width, 30f);
				}
			}
		}

		private float DrawTextSubstringOnLineSegment(string text, int startingChar, int endingChar, float[] glyphWidths, Valtenor.Geometry.IPointF2 position, float angle, float lineOffset, bool forwardDirection, TextPaintingMode textPaintingMode)
		{
			// The transform order is: move to the walker point, rotate to the segment (adding 180
			// degrees for backward text so it reads upright), shift across the line by lineOffset,
			// then stretch.
			graphics.TranslateTransform(position.X, position.Y);
			graphics.RotateTransform(forwardDirection ? angle : angle + 180);
			if (Valtenor.Geometry.MathExt.IsNotZero(lineOffset))
			{
				graphics.TranslateTransform(0, lineOffset);
			}
			graphics.ScaleTransform(style.Get("font-stretch", 1.0f), 1);
			float x = 0;
			// Starting half a line height up centres the glyphs vertically on the line.
			float y = -currentFont.GetHeight() / 2f;
			for (int currentChar = startingChar; currentChar <= endingChar; currentChar++)
			{
				string chrText = text[currentChar].ToString();
				if (!highQualityLevel)
				{
					graphics.DrawString(chrText, currentFont, currentFontBrush, x, y, normalStringFormat);
				}
				else if (!style.IsTextOutlined())
				{
					DrawNonOutlinedText(chrText, x, y, float.MaxValue, false);
				}
				else
				{
					DrawOutlinedText(chrText, x, y, float.MaxValue, false, textPaintingMode);
				}
				// The scale transform multiplies the advance by the stretch, so the measured width
				// is divided by it first. Width 10 at stretch 0.8 advances 12.5 user units, which
				// appear as 10.
				x += glyphWidths[currentChar] / style.Get("font-stretch", 1.0f);
			}
			ResetTransform();
			if (debugMode)
			{
				// In debug mode the segment angle and direction are printed and the anchor point
				// is marked.
				PrintText(string.Format(CultureInfo.InvariantCulture, "{0:N2} ({1})", angle, forwardDirection), (int)position.X + 50, (int)position.Y + 50, 0, 0);
				graphics.FillEllipse(Brushes.Red, position.X - 5, position.Y, 10, 10);
			}
			// Returns the drawn length in unstretched units, which the caller uses to advance the
			// walker.
			return x * style.Get("font-stretch", 1.0f);
		}

		private void PaintPolygon(PaintOperation operation, PointF[] points)
		{
			// Low quality follows the same rules as PaintMultipolygon: fills draw no outline, and
			// translucent solid fills become a thin outline.
			if (!HighQualityLevel)
			{
				if (operation == PaintOperation.Fill || operation == PaintOperation.FillAndOutline)
				{
					if (IsTransparentBrush)
					{
						graphics.DrawPolygon(CurrentFillPen, points);
					}
					else
					{
						graphics.FillPolygon(currentFillBrush, points);
					}
				}
				else
				{
					graphics.DrawPolygon(currentPen, points);
				}
			}
			else
			{
				if (operation == PaintOperation.Fill || operation == PaintOperation.FillAndOutline)
				{
					graphics.FillPolygon(currentFillBrush, points);
				}
				if (operation == PaintOperation.Outline || operation == PaintOperation.FillAndOutline)
				{
					graphics.DrawPolygon(currentPen, points);
				}
			}
		}

		private void PrepareFontRelatedResources()
		{
			// Creating the font also sends the typeface to the measurer and formatter, so measured
			// widths match what is drawn.
			if (currentFont == null)
			{
				CreateFont();
				SetFontForTextServices();
			}
			if (currentFontBrush == null)
			{
				CreateFontBrush();
			}
		}

		/// <summary>
		/// Resets to the base rendering-scale transform, not to identity.
		/// </summary>
		private void ResetTransform()
		{
			SetScale();
		}

		private void SetFontForTextServices()
		{
			textMeasurer.SetTypeface(style);
			textFormatter.SetTypeface(style);
		}

		private void SetFontStretch(float fontStretch)
		{
			textMeasurer.ChangeFontStretch(fontStretch);
			textFormatter.ChangeFontStretch(fontStretch);
		}

		private void SetQualityLevel(bool highQuality)
		{
            // In low quality outside Mono, SourceCopy makes drawn pixels replace the destination,
            // alpha included, without blending; Mono always blends.
            this.graphics.CompositingMode = (highQuality || applicationInfo.IsMono ? CompositingMode.SourceOver : CompositingMode.SourceCopy);
			this.graphics.CompositingQuality = (highQuality ? CompositingQuality.HighQuality : CompositingQuality.HighSpeed);
			this.graphics.InterpolationMode = (highQuality ? InterpolationMode.HighQualityBicubic : InterpolationMode.Low);
			this.graphics.PixelOffsetMode = (highQuality ? PixelOffsetMode.HighQuality : PixelOffsetMode.HighSpeed);
            this.graphics.SmoothingMode = (highQuality ? SmoothingMode.HighQuality : SmoothingMode.None);
            this.graphics.TextRenderingHint = (highQuality ? TextRenderingHint.ClearTypeGridFit : TextRenderingHint.SingleBitPerPixel);
            // The recorded level is read later by SetAntialiasing and SetFillBrush, so
            // quality-dependent styling follows the last BeginPainting or SetOutputToBuffer call.
            this.graphics.TextContrast = (highQuality ? 0 : 4); // default value is 4 (works for sea tiles, for example: no transparency overdraws, nodes wouldn't be White on Black)
            highQualityLevel = highQuality;
		}

		private void SetScale()
		{
			// Starts from identity and adds the uniform scale only when it differs from 1.
			this.graphics.ResetTransform();
			if (!Valtenor.Geometry.MathExt.AlmostEquals(this.renderingScale, 1.0f))
			{
				this.graphics.ScaleTransform(this.renderingScale, this.renderingScale);
			}
		}
    }
}
