/*
 * Holds contour generation options: the step between levels, 20 by default, and optional bounds
 * that narrow the raster's own elevation range.
 */
namespace Valtenor.DemLibrary.Isopleting
{
    public class IsopleteSettings
    {
        private double elevationInterval = 20;

        public double ElevationInterval
        {
            get { return elevationInterval; }
            set { elevationInterval = value; }
        }
        public double? MaxElevation { get; set; }
        public double? MinElevation { get; set; }
    }
}
