using Valtenor.Cartography;

namespace Karta.Painting
{
    /// <summary>
    /// Helper methods for PaintStyling.
    /// </summary>
    public static class PaintStylingExtensions
    {
        /// <summary>
        /// Is line painting antialiased.
        /// </summary>
        /// <returns>true if antialiased, false otherwise</returns>
        public static bool IsAntialiased(this PaintStyling style)
        {
            // Defaults to true, so a style without this key still paints smoothed lines.
            return style.Get<bool>("painting-smoothing-antialiased", true);
        }

        /// <summary>
        /// Determines whether text should be outlined.
        /// </summary>
        /// <returns>true when text should be outlined, false otherwise</returns>
        public static bool IsTextOutlined(this PaintStyling style)
        {
            // Opacity defaults to 1 but width to 0, so outlining needs an explicit positive width.
            var outlineOpacity = style.Get<float>("text-outline-opacity", 1.0f);
            var outlineWidth = style.Get<float>("text-outline-width", 0);
            // Both must be strictly positive; a zero or negative value for either turns the
            // outline off.
            return outlineOpacity > 0 && outlineWidth > 0;
        }

        /// <summary>
        /// Sets the linestyle to custom and setups the user specified custom line dash sequence.
        /// </summary>
        /// <param name="dashes">The user specified dashes of the custom line style.</param>
        public static void SetCustomLineDashStyle(this PaintStyling style, params float[] dashes)
        {
            // The style is set before the dashes; a style left at another dash value would ignore
            // the dash sequence.
            style.Set("line-style", DashStyle.Custom);
            style.Set("line-dashes", dashes);
        }
    }
}
