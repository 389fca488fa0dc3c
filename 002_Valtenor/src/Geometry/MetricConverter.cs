/*
 * Converts a length in meters to feet by dividing it by the meters-per-foot constant.
 */
namespace Valtenor.Geometry
{
    public static class MetricConverter
    {
        public const double MetersPerFoot = 0.30480061;

        public static double MetersToFeet(double meters)
        {
            return meters/MetersPerFoot;
        }
    }
}
