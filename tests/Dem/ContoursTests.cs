using System.Linq;
using Valtenor.Common.Tasks;
using Valtenor.DemLibrary.Isopleting;
using Valtenor.Geometry;
using Valtenor.Geometry.Contours;
using Valtenor.Rasters;
using Xunit;

namespace Tests.Dem
{
    public class ContoursTests
    {
        [Fact]
        public void IsopletingAHillGivesOneClosedRingPerLevel()
        {
            // A 7 x 7 hill: 110 in the middle, then rings of 90, 70 and 50.
            var dem = new GenericInt16Raster(7, 7, new PointD2(0, 0), 1, 1, short.MinValue) { Srid = 4326 };
            dem.Initialize();
            for (int y = 0; y < 7; y++)
            {
                for (int x = 0; x < 7; x++)
                {
                    int ring = System.Math.Max(System.Math.Abs(x - 3), System.Math.Abs(y - 3));
                    dem.SetCellValue(x, y, (short?)(short)(110 - 20 * ring));
                }
            }

            IContoursSet contours = new Brirera5IsopletingAlgorithm(new TaskExecutionContext(TaskReportVerbosityLevel.None))
                .Isoplete(dem, new IsopleteSettings { ElevationInterval = 20 });

            // Levels 40..100; 40 lies below every cell, so it has no line.
            Assert.Equal(new[] { 60.0, 80.0, 100.0 }, contours.EnumerateElevations().Select(e => e.Elevation).OrderBy(e => e).ToArray());
            Bounds2 previous = null;
            foreach (double elevation in new[] { 60.0, 80.0, 100.0 })
            {
                IContourLine line = contours.GetContoursForElevation(elevation).EnumerateLines().Single();
                Assert.True(line.IsClosed);
                Assert.True(line.Bounds.IsInside(3, 3));
                if (previous != null)
                {
                    // Higher rings lie inside lower ones.
                    Assert.True(line.Bounds.DeltaX < previous.DeltaX);
                }

                previous = line.Bounds;
            }
        }
    }
}
