/*
 * An SVG path built from segments: methods named after SVG path commands add segments, read back
 * in order through Segments.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Karta.Painting.Svg.SvgDom
{
    public interface ISvgPathElement : ISvgStylable, ISvgElement
    {
        IList<ISvgPathSegment> Segments
        {
            get;
        }

        /// <summary>
        /// The suppressions cover the Flag suffix and the rx and ry parameter names.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1726:UsePreferredTerms", MessageId = "Flag")]
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "rx")]
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "ry")]
        void ArcAbs(double rx, double ry, double xAxisRotation,
            bool largeArcFlag, bool sweepFlag, double x, double y);

        void ClosePath();

        /// <summary>
        /// HLineToAbs and VLineToAbs each take one absolute coordinate; the other stays that of the
        /// current point, as in SVG's H and V commands.
        /// </summary>
        void HLineToAbs(double x);

        void LineToAbs(double x, double y);

        /// <summary>
        /// LineToRel takes offsets from the current point, not absolute coordinates.
        /// </summary>
        void LineToRel(double dx, double dy);

        void MoveToAbs(double x, double y);

        void VLineToAbs(double y);
    }
}
