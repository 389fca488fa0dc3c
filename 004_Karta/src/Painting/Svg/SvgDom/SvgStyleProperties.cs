/*
 * Constant names of SVG presentation properties used as CSS style keys, plus two constants that
 * are values rather than names.
 */
namespace Karta.Painting.Svg.SvgDom
{
    public static class SvgStyleProperties
    {
        public const string Color = "color";

        public const string Fill = "fill";

        public const string FillOpacity = "fill-opacity";

        public const string FillRule = "fill-rule";

        public const string FontFamily = "font-family";

        public const string FontSize = "font-size";

        public const string FontStyle = "font-style";

        public const string FontWeight = "font-weight";

        public const string Overflow = "overflow";

        public const string Stroke = "stroke";

        /// <summary>
        /// stroke-dasharray takes a list of dash and gap lengths; stroke-dashoffset shifts where
        /// that pattern starts.
        /// </summary>
        public const string StrokeDashArray = "stroke-dasharray";

        public const string StrokeDashOffset = "stroke-dashoffset";

        public const string StrokeLineCap = "stroke-linecap";

        public const string StrokeLineJoin = "stroke-linejoin";

        public const string StrokeOpacity = "stroke-opacity";

        public const string StrokeWidth = "stroke-width";

        public const string TextRendering = "text-rendering";

        /// <summary>
        /// EvenOdd and None are property values: evenodd suits fill-rule, and none turns off fill
        /// or stroke.
        /// </summary>
        public const string EvenOdd = "evenodd";
        
        public const string None = "none";
    }
}
