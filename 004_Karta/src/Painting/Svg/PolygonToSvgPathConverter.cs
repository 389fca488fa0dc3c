/*
 * Turns a point list into a closed SVG path: an absolute move to the first point, then relative
 * line steps to each later point, then a close command.
 */
using System.Diagnostics.CodeAnalysis;
using Karta.Painting.Svg.SvgDom;
using Valtenor.Geometry;

namespace Karta.Painting.Svg
{
    public class PolygonToSvgPathConverter
    {
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        public ISvgPathElement CreatePath(IPointF2List points)
        {
            SvgPathElement path = new SvgPathElement();

            float x0 = 0; 
            float y0 = 0; 

            // Move to the first point, then draw relative lines to each of the following points
            points.ForEachPoint(
                (i, x, y) => {
                    if (i == 0)
                    {
                        path.MoveToAbs(x, y);
                    }
                    else
                    {
                        // Steps are offsets from the previous point; for example, going from (10,
                        // 5) to (13, 9) gives a step of (3, 4). x0 and y0 are updated after every
                        // point, including the first.
                        float dx = x - x0;
                        float dy = y - y0;
                        path.LineToRel(dx, dy);
                    }
                    x0 = x;
                    y0 = y;
                }
                );

            // Close the path
            path.ClosePath();

            return path;
        }
    }
}
