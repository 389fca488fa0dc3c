/*
 * Sums GeometryUtils.GeodeticDistanceApproximate over each pair of consecutive points, carrying
 * the previous point in captured locals; a list of zero or one point gives 0.
 */
namespace Valtenor.Geometry
{
    public static class PointD2ListExtensions
    {
        public static double CalculateGeodeticLength( this IPointD2List points )
        {
            var length = 0.0;

            var x0 = 0.0;
            var y0 = 0.0;
            points.ForEachPoint( ( i, x1, y1 ) =>
            {
                if( i==0 )
                {
                    x0 = x1;
                    y0 = y1;
                    return;
                }

                length += GeometryUtils.GeodeticDistanceApproximate( x0, y0, x1, y1 );
                x0 = x1;
                y0 = y1;
            } );

            return length;
        }
    }
}
