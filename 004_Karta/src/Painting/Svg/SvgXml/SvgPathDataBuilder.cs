/*
 * Serializes the segments of an SVG path element into a path data string, writing each number in
 * invariant culture with at most the given number of decimals. Build resets the shared fields and
 * then appends each segment's command letter and arguments. The letter is left out when it matches
 * the command that the previous segment makes implicit, so repeated commands become plain lists of
 * numbers. Segment kinds with no case here throw NotSupportedException.
 */
using System;
using System.Globalization;
using System.Text;
using Karta.Painting.Svg.SvgDom;

namespace Karta.Painting.Svg.SvgXml
{
    public class SvgPathDataBuilder
    {
        /// <summary>
        /// The command SVG applies to bare numbers after the last segment; the null character means
        /// none, so the next letter is always written.
        /// </summary>
        private char impliedPathSegmentChar;
        private StringBuilder data;
        private string valueFormat;

        public string Build(ISvgPathElement path, int roundToDecimals)
        {
            // For example, 2 decimals give the format 0.##, so 3.14159 is written as 3.14 and 2.0
            // as 2.
            valueFormat = "0." + new string('#', roundToDecimals);
            impliedPathSegmentChar = '\0';
            data = new StringBuilder();
            foreach (ISvgPathSegment segment in path.Segments) {
                SvgPathSegmentType pathSegmentType = segment.SegmentType;
                switch (pathSegmentType) {
                    case SvgPathSegmentType.ClosePath:
                        AppendPathSegmentData('Z');
                        // Close path and arc clear the implied command, so the next segment always
                        // writes its letter.
                        impliedPathSegmentChar = '\0';
                        break;
                    case SvgPathSegmentType.ArcAbs:
                        var arcAbsSegment = (ISvgPathArcAbs) segment;
                        // The arc flags are written as 0 or 1.
                        AppendPathSegmentData('A', arcAbsSegment.RX, arcAbsSegment.RY, arcAbsSegment.XAxisRotation,
                                              arcAbsSegment.LargeArcFlag ? 1 : 0, arcAbsSegment.SweepFlag ? 1 : 0,
                                              arcAbsSegment.X, arcAbsSegment.Y);
                        impliedPathSegmentChar = '\0';
                        break;
                    case SvgPathSegmentType.HLineToAbs:
                        var hLineToAbsSegment = (ISvgPathHLineToAbs) segment;
                        AppendPathSegmentData('H', hLineToAbsSegment.X);
                        impliedPathSegmentChar = 'H';
                        break;
                    case SvgPathSegmentType.HLineToRel:
                        var hLineToRelSegment = (ISvgPathHLineToRel) segment;
                        AppendPathSegmentData('h', hLineToRelSegment.DX);
                        impliedPathSegmentChar = 'h';
                        break;
                    case SvgPathSegmentType.LineToAbs:
                        var lineToAbsSegment = (ISvgPathLineToAbs) segment;
                        AppendPathSegmentData('L', lineToAbsSegment.X, lineToAbsSegment.Y);
                        impliedPathSegmentChar = 'L';
                        break;
                    case SvgPathSegmentType.LineToRel:
                        var lineToRelSegment = (ISvgPathLineToRel) segment;
                        AppendPathSegmentData('l', lineToRelSegment.DX, lineToRelSegment.DY);
                        impliedPathSegmentChar = 'l';
                        break;
                    case SvgPathSegmentType.MoveToAbs:
                        var moveToAbsSegment = (ISvgPathMoveToAbs) segment;
                        AppendPathSegmentData('M', moveToAbsSegment.X, moveToAbsSegment.Y);
                        // After a moveto, SVG reads extra coordinate pairs as lineto, so a
                        // following absolute line omits its L; e.g. M 10 20 followed by L 30 40
                        // yields M10 20 30 40.
                        impliedPathSegmentChar = 'L';
                        break;
                    case SvgPathSegmentType.VLineToAbs:
                        var vLineToAbsSegment = (ISvgPathVLineToAbs) segment;
                        AppendPathSegmentData('V', vLineToAbsSegment.Y);
                        impliedPathSegmentChar = 'V';
                        break;
                    case SvgPathSegmentType.VLineToRel:
                        var vLineToRelSegment = (ISvgPathVLineToRel) segment;
                        AppendPathSegmentData('v', vLineToRelSegment.DY);
                        impliedPathSegmentChar = 'v';
                        break;
                    default:
                        throw new NotSupportedException(
                            string.Format(CultureInfo.InvariantCulture,
                                          "SVG path segment type '{0}' is not supported", segment.SegmentType));
                }
            }
            return data.ToString();
        }

        /// <summary>
        /// The first value after a written letter gets no space, giving M10 rather than M 10; when
        /// the letter is omitted, every value is preceded by a space.
        /// </summary>
        private void AppendPathSegmentData(char pathSegmentChar, params Object[] args)
        {
            bool appendWhitespace = true;
            if (pathSegmentChar != impliedPathSegmentChar) {
                AppendValue(pathSegmentChar, true);
                appendWhitespace = false;
            }
            foreach (object arg in args) {
                AppendValue(arg, appendWhitespace);
                appendWhitespace = true;
            }
        }

        private void AppendValue(object value, bool appendWhitespace)
        {
            if (appendWhitespace) {
                AppendWhitespace();
            }
            if (value is double) {
                data.Append(((double) value).ToString(valueFormat, CultureInfo.InvariantCulture));
            } else if (value is float) {
                data.Append(((float) value).ToString(valueFormat, CultureInfo.InvariantCulture));
            } else {
                // Command letters and the arc flags go through Convert.ToString; only doubles and
                // floats use the decimal format.
                data.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
            }
        }

        private void AppendWhitespace()
        {
            // No space is written at the very start of the string.
            if (data.Length > 0) {
                data.Append(' ');
            }
        }
    }
}
