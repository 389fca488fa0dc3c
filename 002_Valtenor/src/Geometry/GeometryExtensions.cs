/*
 * Converts float point lists to flat x0, y0, x1, y1 arrays of twice the length, and back again.
 */
namespace Valtenor.Geometry {
    using System.Collections.Generic;

    public static class GeometryExtensions {
        public static float[] ToCoordsArray( this IList<IPointF2> points ) {
            float[] coords = new float[ points.Count * 2 ];
            for( int i = 0; i < points.Count; i++ ) {
                IPointF2 point = points[ i ];
                coords[ i * 2 ] = point.X;
                coords[ i * 2 + 1 ] = point.Y;
            }

            return coords;
        }

        public static IList<IPointF2> ToPointsF2( this float[] coords ) {
            List<IPointF2> points = new List<IPointF2>();
            // Expects an even length; with an odd length the final coords[i + 1] read runs past
            // the end of the array and throws.
            for( int i = 0; i < coords.Length; i += 2 ) {
                points.Add( new PointF2( coords[ i ], coords[ i + 1 ] ) );
            }
            return points;
        }
    }
}
