/*
 * Turns a CustomShape's command list into SVG path elements inside a given symbol element.
 * PaintShape seeds pen and brush state from the default style and then walks the commands.
 * Geometry commands append segments to the current path, creating it when needed. Style commands
 * and CloseShape first flush that path through FinishUnclosedPathIfAny, which attaches it to the
 * symbol and styles it from the pen and brush state current at that moment. Coordinates are
 * multiplied by the shape's X or Y scale and by the rendering scale, and Y is negated.
 */
#region Using Directives

using System;
using System.Drawing.Drawing2D;
using Karta.MapElements.ShapeDefinitions;
using Karta.Painting.Shapes;
using Karta.Painting.Svg.SvgDom;

#endregion

namespace Karta.Painting.Svg
{
    public class SvgCustomShapePainter
    {
        #region Data

        private readonly CustomShape shape;
        private readonly SvgSymbolElement svgSymbolElement;
        /// <summary>
        /// Source of the starting pen and brush values, read by PaintShape before any command runs.
        /// </summary>
        private readonly Valtenor.Cartography.PaintStyling defaultStyle;
        private readonly float renderingScale;
        /// <summary>
        /// Path being built. It is null between flushes and is created lazily by the first MoveTo,
        /// LineTo or Arc after a flush.
        /// </summary>
        private Karta.Painting.Svg.SvgDom.SvgPathElement currentPath;

        /// <summary>
        /// Pen and brush state read at flush time. A null pen color gives the path stroke none, and
        /// a stroke width and dash pattern are written only when both pen width and pen style are
        /// set.
        /// </summary>
        private DashStyle? currentPenStyle;
        private float? currentPenWidth;
        private int? currentPenColor;
        private float? currentPenOpacity;
        private int? currentBrushColor;
        private float? currentBrushOpacity;
        /// <summary>
        /// Number format built from roundToDecimals; for example 2 gives "0.##", so 0.5 is written
        /// as "0.5" and 0.333 as "0.33".
        /// </summary>
        private readonly string decimalValueFormat;

        #endregion

        #region Constructors 

        public SvgCustomShapePainter(CustomShape shape, SvgSymbolElement svgSymbolElement,
            Valtenor.Cartography.PaintStyling defaultStyle, float renderingScale, int roundToDecimals)
        {
            this.shape = shape;
            this.svgSymbolElement = svgSymbolElement;
            this.defaultStyle = defaultStyle;
            this.renderingScale = renderingScale;
            this.decimalValueFormat = "0." + new String('#', roundToDecimals);
        }

        #endregion

        #region Methods

        public void PaintShape()
        {
            // Reset so that a path left over from an earlier call is not reused.
            currentPath = null;

            // Pen state is seeded from the default style only when its line style is not solid.
            // Otherwise the pen starts unset, and paths get no stroke until a PenColor command
            // supplies a color.
            if (defaultStyle.Get("line-style", DashStyle.Solid) != DashStyle.Solid)
            {
                this.currentPenStyle = defaultStyle.Get("line-style", DashStyle.Solid);
                this.currentPenWidth = defaultStyle.Get("pen-width", 1.0f);
                this.currentPenColor = defaultStyle.Get<int>("pen-color", unchecked((int)0xFF000000));
                this.currentPenOpacity = defaultStyle.Get("pen-opacity", 1.0f);
            }
            else
            {
                this.currentPenStyle = null;
                this.currentPenWidth = null;
                this.currentPenColor = null;
                this.currentPenOpacity = null;
            }

            // The brush always starts with a color, so paths are filled until a FillColor command
            // changes it.
            this.currentBrushColor = defaultStyle.Get<int>("fill-color", unchecked((int)0xFF000000));
            this.currentBrushOpacity = defaultStyle.Get("font-opacity", 1.0f);

            foreach (IShapeDefinitionCommand cmd in shape.Commands)
            {
                switch (cmd.CommandType)
                {
                    case ShapeDefinitionCommandType.MoveTo:
                        if (currentPath == null)
                        {
                            this.currentPath = new SvgPathElement();
                        }
                        ShapeMoveToCommand moveTo = (ShapeMoveToCommand) cmd;
                        // Y is negated to flip the shape's upward Y axis into SVG's downward one;
                        // for example Y = 2 with YScale 1.5 and rendering scale 10 becomes -30.
                        this.currentPath.MoveToAbs(moveTo.X * shape.XScale * renderingScale,
                            -moveTo.Y * shape.YScale * renderingScale);
                        break;

                    case ShapeDefinitionCommandType.LineTo:
                        if (currentPath == null)
                        {
                            this.currentPath = new SvgPathElement();
                        }
                        ShapeLineToCommand lineTo = ((ShapeLineToCommand) cmd);

                        // On a path with no segments yet, the first point becomes a move. A LineTo
                        // that opens a shape therefore starts at its own first point rather than
                        // drawing a line from the SVG origin.
                        lineTo.Points.ForEachPoint(delegate(float x, float y)
                        {
                            if (this.currentPath.Segments.Count == 0)
                            {
                                this.currentPath.MoveToAbs(x * shape.XScale * renderingScale,
                                    -y * shape.YScale * renderingScale);
                            }
                            else
                            {
                                this.currentPath.LineToAbs(x * shape.XScale * renderingScale,
                                    -y * shape.YScale * renderingScale);
                            }
                        });
                        break;

                    case ShapeDefinitionCommandType.CloseShape:
                        if (currentPath == null)
                        {
                            // Closing needs an open path, so a CloseShape at the start or directly
                            // after a flush is rejected.
                            throw new InvalidOperationException("Cannot close shape since there is no shape to close");
                        }
                        // After closing, the path is flushed, so the next geometry command begins
                        // a new path element.
                        this.currentPath.ClosePath();
                        FinishUnclosedPathIfAny();
                        break;

                    case ShapeDefinitionCommandType.Arc:
                        if (currentPath == null)
                        {
                            this.currentPath = new SvgPathElement();
                        }
                        ShapeArcCommand arc = cmd as ShapeArcCommand;
                        // Math.Abs keeps the radii non-negative when a scale factor is negative.
                        // Rotation is fixed at 0 and both arc flags at false, so this command
                        // never requests a large or positive-sweep arc.
                        this.currentPath.ArcAbs(
                            Math.Abs(arc.RX * shape.XScale * renderingScale),
                            Math.Abs(-arc.RY * shape.YScale * renderingScale),
                            0,
                            false,
                            false,
                            arc.X * shape.XScale * renderingScale,
                            -arc.Y * shape.YScale * renderingScale);
                        break;

                    case ShapeDefinitionCommandType.FillColor:
                        // Each style command flushes first, so geometry already gathered keeps the
                        // style that was current while it was drawn, and the new value applies
                        // only to later paths.
                        FinishUnclosedPathIfAny();
                        ShapeFillColorCommand fillColor = cmd as ShapeFillColorCommand;
                        this.currentBrushColor = fillColor.Color;
                        this.currentBrushOpacity = fillColor.Opacity;
                        break;

                    case ShapeDefinitionCommandType.PenColor:
                        FinishUnclosedPathIfAny();
                        ShapePenColorCommand penColor = cmd as ShapePenColorCommand;
                        // A PenColor command without a color leaves the previous pen color and
                        // opacity in place.
                        if (penColor.Color.HasValue)
                        {
                            this.currentPenColor = penColor.Color;
                            this.currentPenOpacity = penColor.Opacity;
                        }
                        break;

                    case ShapeDefinitionCommandType.PenStyle:
                        FinishUnclosedPathIfAny();
                        ShapePenStyleCommand penStyle = cmd as ShapePenStyleCommand;
                        this.currentPenStyle = penStyle.Style;
                        break;

                    case ShapeDefinitionCommandType.PenWidth:
                        FinishUnclosedPathIfAny();
                        ShapePenWidthCommand penWidth = cmd as ShapePenWidthCommand;
                        this.currentPenWidth = penWidth.Width;
                        break;

                    default:
                        // Any command type not handled above aborts painting.
                        throw new NotSupportedException();
                }
            }

            // Flushes the trailing path that was neither closed nor followed by a style command.
            FinishUnclosedPathIfAny();
        }

        /// <summary>
        /// Adds the current path, if any, to the symbol, gives it a fresh style built from the
        /// current pen and brush state, and clears it so the next geometry command starts a new
        /// path.
        /// </summary>
        private void FinishUnclosedPathIfAny()
        {
            if (currentPath != null)
            {
                svgSymbolElement.AddChildElement(currentPath);

                currentPath.Style = new CssStyleDeclaration();

                if (currentBrushColor != null)
                {
                    currentPath.Style.SetProperty("fill", SvgDocumentBuilder.ToHtmlColor((int)currentBrushColor));
                    // Color and opacity are written as separate properties because the HTML color
                    // string carries no alpha.
                    currentPath.Style.SetProperty("fill-opacity", (double)currentBrushOpacity, this.decimalValueFormat);
                }
                else
                {
                    currentPath.Style.SetProperty("fill", "none");
                }

                if (currentPenColor != null)
                {
                    currentPath.Style.SetProperty("stroke", SvgDocumentBuilder.ToHtmlColor((int)currentPenColor));
                    if (currentPenOpacity != null)
                    {
                        currentPath.Style.SetProperty("stroke-opacity", (double)currentPenOpacity, this.decimalValueFormat);
                    }
                    // Stroke width is scaled like the geometry; for example pen width 0.5 at
                    // rendering scale 4 gives 2. The dash pattern is derived from the unscaled
                    // width, the style and the scale.
                    if (currentPenWidth != null && currentPenStyle != null)
                    {
                        currentPath.Style.SetProperty("stroke-width", (double)((float)currentPenWidth * renderingScale), this.decimalValueFormat);
                        SvgConverterForInkscape.SetDashStyle((float)currentPenWidth, (DashStyle)currentPenStyle, new float[0], currentPath.Style, renderingScale, this.decimalValueFormat);
                    }
                }
                else
                {
                    currentPath.Style.SetProperty("stroke", "none");
                }

                // Clearing marks the path as finished, so a later flush cannot add it to the
                // symbol a second time.
                this.currentPath = null;
            }
        }

        #endregion
    }
}
