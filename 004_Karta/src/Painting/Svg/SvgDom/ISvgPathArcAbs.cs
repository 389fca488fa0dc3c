/*
 * An absolute SVG arc segment holding the arc command's values: radii RX and RY, x-axis rotation,
 * large-arc and sweep flags, and end point X, Y.
 */
using System.Diagnostics.CodeAnalysis;

namespace Karta.Painting.Svg.SvgDom
{
    public interface ISvgPathArcAbs
    {
        double RX
        {
            get;
        }

        double RY
        {
            get;
        }

        double XAxisRotation
        {
            get;
        }

        /// <summary>
        /// CA1726 is suppressed because these flag names follow SVG's own arc parameters.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1726:UsePreferredTerms", MessageId = "Flag")]
        bool LargeArcFlag
        {
            get;
        }

        [SuppressMessage("Microsoft.Naming", "CA1726:UsePreferredTerms", MessageId = "Flag")]
        bool SweepFlag
        {
            get;
        }

        double X
        {
            get;
        }

        double Y
        {
            get;
        }
    }
}
