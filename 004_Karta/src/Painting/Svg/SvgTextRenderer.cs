/*
 * Turns text commands into SVG text elements in one of two ways: it hands layout to a text
 * formatter, passing itself as the printer that receives the laid-out characters or strings, or it
 * places runs of characters along a polyline itself. A printing session runs BeginPrinting, then
 * PrintChar or PrintText calls, then EndPrinting, which moves the collected elements into the
 * target container and styles them. Outlined text is painted in two sessions, outline first and
 * then fill. When symbols are allowed, the outline session stores the glyphs once in a symbol def,
 * and each session adds a use element that points to it. Fields carry this state from call to
 * call, so the calls must come in this order, and one instance serves one caller at a time.
 */
using System;
using System.Linq;
using Valtenor.Cartography;
using Valtenor.Geometry;
using Valtenor.Geometry.Algorithms.Polylines.Analysis;
using Karta.Painting.DocPainting.Commands;
using Karta.Painting.Svg.SvgDom;

namespace Karta.Painting.Svg
{
    /// <summary>
    /// This class is not thread-safe.
    /// </summary>
    public class SvgTextRenderer : ISvgTextRenderer, ITextPrinter
    {
        /// <summary>
        /// Horizontal stretch last set by SetFontStretch; path drawing divides glyph offsets by it
        /// because each text element it creates is scaled by the same factor.
        /// </summary>
        private float actualFontStretch;
        private PaintStyling currentStyle;
        /// <summary>
        /// Collects the text elements of the current session: a fresh g element, or a symbol
        /// created in the outline pass that stays in place for the fill pass.
        /// </summary>
        private ISvgElementContainer currentTextContainer;
        private TextPaintingMode currentTextPaintingMode;
        private SvgDocumentBuilder docBuilder;
        /// <summary>
        /// Text element still being extended; glyphs are appended to it instead of opening a new
        /// element while the rotation matches.
        /// </summary>
        private SvgTextElement previousTextElement;
        private double? previousTextRotation;
        /// <summary>
        /// Starting point of previousTextElement in unscaled coordinates, used to turn later
        /// positions into offsets inside that element.
        /// </summary>
        private double previousStartingPointX;
        private double previousStartingPointY;
        /// <summary>
        /// Null until the first print call of a session, then records whether single characters or
        /// whole strings are being printed, so the two are never mixed.
        /// </summary>
        private bool? printingSingleCharacter;
        private ISvgElementContainer svgContainer;
        private SvgGeneratorSettings svgGeneratorSettings;
        private readonly ITextFormatter textFormatter;
        private readonly ITextMeasurer textMeasurer;
        /// <summary>
        /// When true, outlined text is drawn as plain elements in both passes instead of through a
        /// symbol and use elements.
        /// </summary>
        private bool textSymbolsNotSupported;

        public SvgTextRenderer(ITextFormatter textFormatter, ITextMeasurer textMeasurer)
        {
            this.textFormatter = textFormatter;
            this.textMeasurer = textMeasurer;
        }

        #region ISvgTextRenderer Members

        /// <summary>
        /// Must be called before any rendering, since the printing methods read the document
        /// builder and settings stored here.
        /// </summary>
        public void Initialize(
            SvgDocumentBuilder documentBuilder,
            SvgGeneratorSettings svgGeneratorSettings,
            bool textSymbolsNotSupported
        )
        {
            docBuilder = documentBuilder;
            this.svgGeneratorSettings = svgGeneratorSettings;
            this.textSymbolsNotSupported = textSymbolsNotSupported;
        }

        public void Render(TextCommand command, PaintStyling style, ISvgElementContainer svgContainer)
        {
            currentStyle = style;
            this.svgContainer = svgContainer;
            // The typeface is set before formatting so that the formatter measures with this
            // style.
            SetFontForTextServices(style, svgContainer);
            // The formatter gets this instance as its printer, so laid-out text reaches the
            // printing methods below with the style and container stored just above.
            textFormatter.FormatText(
                command.Text,
                command.X, command.Y,
                command.MaxWidth,
                command.HorizontalAlign, command.VerticalAlign,
                this
            );
        }

        public void Render(TextOnPathCommand command, PaintStyling style, ISvgElementContainer svgContainer)
        {
            currentStyle = style;
            this.svgContainer = svgContainer;
            // The analysis supplies the path length, the segment count and the walker that moves
            // along the path.
            IPolylineAnalysis polylineAnalysis = new PolylineAnalysis();
            polylineAnalysis.AnalyzePolyline(command.Points);
            SetFontForTextServices(style, svgContainer);

            float fontStretch = style.Get<float>("font-stretch", 1f);
            // Compression scales the styled stretch, e.g. stretch 1 with compression 0.8 gives
            // 0.8, and glyph widths are then measured with that combined value.
            float totalTextFontStretch = fontStretch * command.TextCompression;
            SetFontStretch(totalTextFontStretch);
            float[] glyphWidths = textMeasurer.MeasureTextCharWidths(command.Text);
            float totalTextWidth = TextMeasurementHelper.GetTotalTextWidth(glyphWidths);
            // Text that does not fit on the whole path is dropped rather than cut.
            if (totalTextWidth > polylineAnalysis.PolylineLength) {
                return; //Text is too long to print on the path.
            }

            float startingDistance;
            // Position is a fraction of the path length; e.g. on a path of length 200 with
            // Position 0.5 and text width 40, Near starts at 100, Center at 80 and Far at 60.
            switch (command.HorizontalAlign) {
                case Alignment.Near:
                    startingDistance = command.Position * polylineAnalysis.PolylineLength;
                    break;
                case Alignment.Center:
                    startingDistance = command.Position * polylineAnalysis.PolylineLength - totalTextWidth / 2f;
                    break;
                case Alignment.Far:
                    startingDistance = command.Position * polylineAnalysis.PolylineLength - totalTextWidth;
                    break;
                default:
                    throw new NotSupportedException();
            }
            // Backward text is walked from its far end toward the start, so the walk begins one
            // text width further along.
            if (!command.ForwardDirection) {
                startingDistance += totalTextWidth;
            }

            IPolylineWalker walker = polylineAnalysis.CreateWalker();
            // Outlined text takes two passes, outline first so the fill is painted over it;
            // otherwise a single pass paints everything.
            int numberOfPasses = style.IsTextOutlined() ? 2 : 1;
            for (int pass = 0; pass < numberOfPasses; pass++) {
                TextPaintingMode paintMode = TextPaintingMode.PaintEverything;
                if (numberOfPasses == 2) {
                    if (pass == 0) {
                        paintMode = TextPaintingMode.PaintOutline;
                    } else {
                        paintMode = TextPaintingMode.PaintInner;
                    }
                }
                // Every pass restarts at the same distance, so both passes place glyphs at the
                // same points.
                walker.MoveTo(startingDistance);
                BeginPrinting(paintMode);
                for (int nextCharToPrint = 0; nextCharToPrint < command.Text.Length; nextCharToPrint++) {
                    float spaceOnTheSegment;
                    // Room on the current segment is measured in the walking direction: the length
                    // ahead when going forward, the length already covered when going backward.
                    if (command.ForwardDirection) {
                        spaceOnTheSegment = walker.LengthLeftOnSegment;
                    } else {
                        spaceOnTheSegment = walker.CurrentOffsetWithinSegment;
                    }
                    int endingChar;
                    // Stops at the first character whose run from nextCharToPrint no longer fits;
                    // the characters before it are printed as one straight run on this segment.
                    for (endingChar = nextCharToPrint; endingChar < command.Text.Length; endingChar++) {
                        if (TextMeasurementHelper.GetTextSubstringWidth(
                                glyphWidths, nextCharToPrint, endingChar) > spaceOnTheSegment) {
                            break;
                        }
                    }
                    PointF2 position = walker.CurrentPoint;
                    float rotationAngle = walker.CurrentAngle;
                    float substringWidth;
                    if (endingChar > nextCharToPrint) {
                        substringWidth = DrawTextSubstringOnLineSegment(
                            command.Text, nextCharToPrint, endingChar - 1, glyphWidths,
                            position, rotationAngle, command.LineOffset, command.ForwardDirection
                        );
                        // The loop increment then moves on to endingChar, the first character not
                        // yet printed.
                        nextCharToPrint = endingChar - 1;
                    } else {
                        // When not even one character fits and there is no further segment in the
                        // walking direction, the rest of the text is left out.
                        if ((command.ForwardDirection && walker.CurrentSegment == polylineAnalysis.SegmentsCount - 1) ||
                            !command.ForwardDirection && walker.CurrentSegment == 0) {
                            break;
                        }
                        // A single character that overhangs the segment end is still drawn at this
                        // segment's angle, and the walker then moves past the corner.
                        float letterRotationAngle = walker.CurrentAngle;
                        substringWidth = DrawTextSubstringOnLineSegment(
                            command.Text, nextCharToPrint, nextCharToPrint, glyphWidths,
                            position, letterRotationAngle, command.LineOffset, command.ForwardDirection
                        );
                    }
                    // The walker moves by the printed width, backward for reversed text, so the
                    // next run starts where this one ends.
                    walker.MoveBy(command.ForwardDirection ? substringWidth : -substringWidth);
                }
                EndPrinting();
            }
        }

        #endregion

        #region ITextPrinter Members

        /// <summary>
        /// Starts a session by choosing the container that collects the text and clearing the state
        /// that joins glyphs into one element.
        /// </summary>
        public void BeginPrinting(TextPaintingMode textPaintingMode)
        {
            currentTextPaintingMode = textPaintingMode;
            // With symbols, only the outline pass creates a new symbol with a fresh id; the fill
            // pass keeps the container that EndPrinting left from the outline pass, so it must
            // follow that pass directly.
            if (currentStyle.IsTextOutlined() && !textSymbolsNotSupported) {
                if (textPaintingMode == TextPaintingMode.PaintOutline) {
                    string svgTextElementId = docBuilder.GetNewSymbolId("text");
                    currentTextContainer = SvgDocumentBuilder.CreateNewSymbolElement(svgTextElementId);
                    currentTextContainer.Style = new CssStyleDeclaration();
                }
            } else {
                currentTextContainer = new SvgGElement();
                currentTextContainer.Style = new CssStyleDeclaration();
            }

            // Cleared so that the first glyph of the session opens a new text element instead of
            // extending one from the previous session.
            previousTextElement = null;
            previousTextRotation = null;
            printingSingleCharacter = null;
        }


        /// <summary>
        /// Collects the characters of one session into a single text element whose origin is the
        /// first character; later characters become glyphs placed relative to that origin.
        /// </summary>
        public void PrintChar(char chr, float x, float y, float width, float height)
        {
            if (printingSingleCharacter.HasValue && !printingSingleCharacter.Value) {
                throw new InvalidOperationException(
                    "You cannot mix printing single characters and strings in one printing session.");
            }
            printingSingleCharacter = true;
            // The fill pass reuses the outline pass's symbol, which already holds the glyphs.
            if (currentTextPaintingMode == TextPaintingMode.PaintInner && currentStyle.IsTextOutlined() && !textSymbolsNotSupported) {
                return;
            }
            // Skips characters outside the view bounds widened by a fixed margin.
            if (x + width + 1000 < 0 || x - docBuilder.ViewBounds.DeltaX > 1000 ||
                y + docBuilder.ViewBounds.DeltaY + 200 < 0 || y - docBuilder.ViewBounds.DeltaY > 1000) {
                return; //Text is out of the display.
            }

            float fontSize = currentStyle.Get<float>("font-size", 8f);
            float fontStretch = currentStyle.Get<float>("font-stretch", 1f);

            SvgTextElement textEl;

            double letterX = x;
            // The glyph is placed one font size below y, e.g. y 10 at size 8 gives 18, since SVG
            // positions text by its baseline.
            double letterY = y + fontSize;
            float renderingScale = svgGeneratorSettings.RenderingScale;
            if (previousTextElement == null) {
                textEl = new SvgTextElement();
                previousTextElement = textEl;
                textEl.AddTranslate(docBuilder.RoundDouble(letterX * renderingScale),
                                    docBuilder.RoundDouble(letterY * renderingScale));
                // The element is stretched horizontally, so offsets added to it later are divided
                // by the stretch.
                textEl.AddScale(
                    (float) (docBuilder.RoundDouble(fontStretch)), 1);
                currentTextContainer.AddChildElement(textEl);
                previousStartingPointX = letterX;
                previousStartingPointY = letterY;
            } else {
                textEl = previousTextElement;
            }
            // Offset from the element origin in the element's scaled space; with origin x 100,
            // stretch 0.8 and a character at x 120, the offset is 20 / 0.8 = 25 before the
            // rendering scale.
            double positionWithinStartingCoords = (letterX - previousStartingPointX) / fontStretch;
            double yWithinStartingCoords = letterY - previousStartingPointY;
            textEl.AddGlyph(chr, positionWithinStartingCoords * renderingScale, yWithinStartingCoords * renderingScale);
        }

        /// <summary>
        /// Each string becomes its own text element, unlike PrintChar, which joins characters into
        /// one.
        /// </summary>
        public void PrintText(string text, float x, float y, float width, float height)
        {
            if (printingSingleCharacter.HasValue && printingSingleCharacter.Value) {
                throw new InvalidOperationException(
                    "You cannot mix printing single characters and strings in one printing session.");
            }
            printingSingleCharacter = false;
            // The fill pass reuses the outline pass's symbol, which already holds the glyphs.
            if (currentTextPaintingMode == TextPaintingMode.PaintInner && currentStyle.IsTextOutlined() && !textSymbolsNotSupported) {
                return;
            }
            if (x + width + 1000 < 0 || x - docBuilder.ViewBounds.DeltaX > 1000 ||
                y + docBuilder.ViewBounds.DeltaY + 200 < 0 || y - docBuilder.ViewBounds.DeltaY > 1000) {
                return; //Text is out of the display.
            }

            SvgTextElement textEl = new SvgTextElement(text);
            float fontSize = currentStyle.Get<float>("font-size", 8f);
            float fontStretch = currentStyle.Get<float>("font-stretch", 1f);
            // Uses the same baseline shift by the font size and the same horizontal stretch as
            // PrintChar.
            textEl.AddTranslate(docBuilder.RoundDouble(x * svgGeneratorSettings.RenderingScale),
                                docBuilder.RoundDouble((y + fontSize) * svgGeneratorSettings.RenderingScale));
            textEl.AddScale(docBuilder.RoundDouble(fontStretch), 1);
            currentTextContainer.AddChildElement(textEl);
        }

        /// <summary>
        /// Moves what the session collected into the target container and styles it; a session that
        /// collected no elements adds nothing.
        /// </summary>
        public void EndPrinting()
        {
            if (!currentStyle.IsTextOutlined()) {
                ISvgStylable textElement;
                // Several elements go in wrapped in their g group, while a single element goes in
                // alone without the wrapper.
                if (currentTextContainer.Children.Count > 1) {
                    textElement = currentTextContainer;
                } else if (currentTextContainer.Children.Count == 1) {
                    textElement = (ISvgStylable) currentTextContainer.Children[0];
                } else {
                    return;
                }
                svgContainer.AddChildElement(textElement);
                // Without an outline, the font color and opacity fill the text and no stroke is
                // drawn.
                SetFillAndStroke(textElement, currentStyle.Get<int>("font-color", 0),
                                 currentStyle.Get<float>("font-opacity", 1f));
                currentTextContainer = null;
            } else {
                // Without symbols, each pass adds its own copy of the elements, stroked in the
                // outline pass and filled in the fill pass.
                if (textSymbolsNotSupported) {
                    if (currentTextContainer.Children.Count < 1) {
                        return;
                    }
                    if (currentTextContainer.Children.Count > 1) {
                        svgContainer.AddChildElement(currentTextContainer);
                        if (currentTextPaintingMode == TextPaintingMode.PaintOutline) {
                            ApplyOutlineStyling(currentTextContainer);
                        } else if (currentTextPaintingMode == TextPaintingMode.PaintInner) {
                            ApplyFillStyling(currentTextContainer);
                        } else {
                            throw new InvalidOperationException();
                        }
                    } else {
                        // The container is added here too, but the style is put on its only child.
                        var textElement = (ISvgStylable) currentTextContainer.Children[0];
                        svgContainer.AddChildElement(currentTextContainer);
                        if (currentTextPaintingMode == TextPaintingMode.PaintOutline) {
                            ApplyOutlineStyling(textElement);
                        } else if (currentTextPaintingMode == TextPaintingMode.PaintInner) {
                            ApplyFillStyling(textElement);
                        } else {
                            throw new InvalidOperationException();
                        }
                    }
                    currentTextContainer = null;
                } else {
                    // The symbol holds the glyphs once: the outline pass registers it as a def,
                    // and each pass adds a group holding a use element styled for that pass.
                    if (currentTextContainer.Children.Count > 0) {
                        if (currentTextPaintingMode == TextPaintingMode.PaintOutline) {
                            docBuilder.AddDef(currentTextContainer);
                        }
                        SvgGElement groupEl = new SvgGElement();
                        svgContainer.AddChildElement(groupEl);
                        if (currentTextPaintingMode == TextPaintingMode.PaintOutline) {
                            SvgUseElement useOutlineEl = SvgDocumentBuilder.CreateUseElement(currentTextContainer.Id);
                            groupEl.AddChildElement(useOutlineEl);
                            ApplyOutlineStyling(useOutlineEl);
                        } else if (currentTextPaintingMode == TextPaintingMode.PaintInner) {
                            SvgUseElement useInnerEl = SvgDocumentBuilder.CreateUseElement(currentTextContainer.Id);
                            groupEl.AddChildElement(useInnerEl);
                            ApplyFillStyling(useInnerEl);
                            // The container is cleared only after the fill pass, because the
                            // symbol from the outline pass is needed until then.
                            currentTextContainer = null;
                        } else {
                            throw new InvalidOperationException();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Replaces any existing style with a stroke-only one; the outline width is scaled by the
        /// rendering scale, and fill is none so the later fill pass shows inside.
        /// </summary>
        private void ApplyOutlineStyling(ISvgStylable element)
        {
            if (element.Style == null) {
                element.Style = new CssStyleDeclaration();
            }

            element.Style = new CssStyleDeclaration();
            element.Style.SetProperty("stroke-width",
                                      currentStyle.Get<float>("text-outline-width", 0f) *
                                      svgGeneratorSettings.RenderingScale, docBuilder.DecimalValueFormat);
            element.Style.SetProperty("stroke",
                                      SvgDocumentBuilder.ToHtmlColor(currentStyle.Get<int>(
                                          "text-outline-color", unchecked((int) 0xFFffffff))));
            element.Style.SetProperty("fill", "none");
            float opacity = currentStyle.Get<float>("text-outline-opacity", 1f);
            element.Style.SetProperty("stroke-opacity", opacity, docBuilder.DecimalValueFormat);
        }

        private void ApplyFillStyling(ISvgStylable element)
        {
            SetFillAndStroke(element, currentStyle.Get<int>("font-color", 0),
                             currentStyle.Get<float>("font-opacity", 1f));
        }

        /// <summary>
        /// Creates a style if none exists and sets the fill properties on it, keeping any other
        /// properties already there.
        /// </summary>
        private void SetFillAndStroke(ISvgStylable element, int fontColor, float fontOpacity)
        {
            if (element.Style == null) {
                element.Style = new CssStyleDeclaration();
            }

            element.Style.SetProperty("fill", SvgDocumentBuilder.ToHtmlColor(fontColor));
            element.Style.SetProperty("stroke", "none");
            element.Style.SetProperty("fill-opacity", fontOpacity, docBuilder.DecimalValueFormat);
        }

        /// <summary>
        /// Adds the characters from startingChar to endingChar, both included, as one straight run
        /// at the given position and angle, and returns the run's width in path units so the walker
        /// can move by it.
        /// </summary>
        private float DrawTextSubstringOnLineSegment(string text, int startingChar, int endingChar,
                                                     float[] glyphWidths,
                                                     IPointF2 position, float angle, float lineOffset,
                                                     bool forwardDirection)
        {
            SvgTextElement textEl;
            // The angle is rounded to whole degrees so that runs on nearly parallel segments can
            // share one element; backward text is turned by 180 degrees so its glyphs run in the
            // walking direction.
            double rotation = (forwardDirection ? Math.Round(angle, 0) : Math.Round(angle, 0) + 180);
            double actualX = docBuilder.RoundDouble(position.X);
            double actualY = docBuilder.RoundDouble(position.Y);
            float initialPosition;
            // A null previous rotation, as right after BeginPrinting, never matches, so each
            // session starts with a new element.
            if (rotation == previousTextRotation) {
                //continue printing on the previous line.
                textEl = previousTextElement;
                // Distance from the element origin to this point, divided by the stretch to match
                // the element's scaled space; e.g. a distance of 30 at stretch 0.75 gives 40.
                initialPosition = (float) (Math.Sqrt(
                                               Math.Pow(actualX - previousStartingPointX, 2) +
                                               Math.Pow(actualY - previousStartingPointY, 2)))/actualFontStretch;
            } else {
                textEl = new SvgTextElement();
                // The fill pass reuses the outline pass's symbol, which already holds the glyphs,
                // so its text element is only measured.
                if (currentTextPaintingMode != TextPaintingMode.PaintInner || !currentStyle.IsTextOutlined() || textSymbolsNotSupported) {
                    currentTextContainer.AddChildElement(textEl);
                }
                previousTextElement = textEl;
                textEl.AddTranslate(actualX * svgGeneratorSettings.RenderingScale,
                                    actualY * svgGeneratorSettings.RenderingScale);
                previousStartingPointX = actualX;
                previousStartingPointY = actualY;
                previousTextRotation = rotation;
                textEl.AddRotate(rotation);
                textEl.AddScale(actualFontStretch, 1);
                // The vertical offset is half the typeface height times the correction factor,
                // plus the line offset; e.g. height 10, factor 1 and offset 2 give 7 before the
                // rendering scale.
                double typefaceHeight = textMeasurer.TypefaceHeight/2f;
                double fontHeightCorrectionFactor = svgGeneratorSettings.FontHeightCorrectionFactor;
                textEl.Y.Add(new SvgLength((typefaceHeight*fontHeightCorrectionFactor + lineOffset)*svgGeneratorSettings.RenderingScale));
                initialPosition = 0; //Still no letters are printed.
            }
            // Widths are accumulated in the element's scaled space and the difference is
            // multiplied back by the stretch, so the result equals the sum of the run's measured
            // widths, e.g. widths 5 and 6 give 11.
            float nextCumulativeGlyphWidth = initialPosition;
            // An explicit x is written for each glyph when precision typography is on or letter
            // spacing is set; otherwise glyphs advance by the viewer's own metrics.
            bool doFineCorrectionOfTypography = MathExt.IsNotZero(currentStyle.Get<float>("text-letter-spacing", 0f));
            for (int i = startingChar; i <= endingChar; i++) {
                if (svgGeneratorSettings.UsePrecisionTypography || doFineCorrectionOfTypography) {
                    textEl.AddGlyph(text[i],
                                    docBuilder.RoundDouble(nextCumulativeGlyphWidth*svgGeneratorSettings.RenderingScale));
                } else {
                    textEl.AddGlyph(text[i]);
                }
                nextCumulativeGlyphWidth += glyphWidths[i]/actualFontStretch;
            }
            //returns new relative position on the line.
            return (nextCumulativeGlyphWidth - initialPosition)*actualFontStretch;
        }

        #endregion

        /// <summary>
        /// Gives the measurer and the formatter the style's typeface on every call, but writes font
        /// CSS onto the container only once: if font-family is already present, a later style does
        /// not change its size, italic or bold.
        /// </summary>
        private void SetFontForTextServices(PaintStyling style, ISvgElementContainer svgContainer)
        {
            textMeasurer.SetTypeface(style);
            textFormatter.SetTypeface(style);
            if (svgContainer.Style == null) {
                svgContainer.Style = new CssStyleDeclaration();
            }
            ICssStyleDeclaration css = svgContainer.Style;
            if (css.HasProperty("font-family")) {
                return; //style is already set.
            }
            css.SetProperty("font-family", style.Get<string>("font-family", "Arial"));
            // The font size is written in px after the rendering scale, e.g. size 8 at scale 2
            // gives 16px.
            css.SetProperty("font-size", new SvgLength(style.Get<float>("font-size", 8)*svgGeneratorSettings.RenderingScale, new SvgUnit("px")),
                            docBuilder.DecimalValueFormat);
            if (style.Get<bool>("font-italic", false)) {
                css.SetProperty("font-style", "italic");
            }
            if (style.Get<bool>("font-bold", false)) {
                css.SetProperty("font-weight", "bold");
            }
        }

        /// <summary>
        /// Keeps the measurer, the formatter and the stretch used for glyph offsets in step, so
        /// measured widths and drawn positions agree.
        /// </summary>
        private void SetFontStretch(float fontStretch)
        {
            textMeasurer.ChangeFontStretch(fontStretch);
            textFormatter.ChangeFontStretch(fontStretch);
            actualFontStretch = fontStretch;
        }
    }
}
