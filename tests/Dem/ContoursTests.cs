/*
 * Tests contour generation on a small synthetic hill. A helper builds a 7 x 7 elevation raster
 * whose values drop by 20 m per ring around the centre, optionally blanks one column, and runs
 * Brirera5IsopletingAlgorithm over it at a 20 m interval. The tests check three things: each level
 * gives a single closed ring nested inside the one below, a no-data column cuts a ring open, and
 * the same contour set keeps its levels and point counts after being stored in SQLite and as a
 * shapefile and read back.
 */
using System;
using System.IO;
using System.Linq;
using Karta.DataSources.Contours;
using Karta.Host;
using Tests.Karta;
using TreasureChest;
using Valtenor.Common.FileSystem;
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
        /// <summary>
        /// Contours every 20 m of a 7 x 7 hill: 110 in the middle, then rings of 90, 70 and 50; the
        /// given column has no data.
        /// </summary>
        private static IContoursSet IsopleteHill(int noDataColumn = -1)
        {
            // Cells are 1 unit wide from origin (0, 0), so the later checks against x = 3 and x =
            // 5 can treat cell indices as coordinates; short.MinValue is the no-data value.
            var dem = new GenericInt16Raster(7, 7, new PointD2(0, 0), 1, 1, short.MinValue) { Srid = 4326 };
            dem.Initialize();
            for (int y = 0; y < 7; y++)
            {
                for (int x = 0; x < 7; x++)
                {
                    // ring is the Chebyshev distance from the centre cell (3, 3); for example x =
                    // 5, y = 2 gives max(2, 1) = 2, so that cell holds 110 - 40 = 70.
                    int ring = System.Math.Max(System.Math.Abs(x - 3), System.Math.Abs(y - 3));
                    // With the default noDataColumn of -1 no x matches, so every cell gets a
                    // value.
                    dem.SetCellValue(x, y, x == noDataColumn ? null : (short?)(short)(110 - 20 * ring));
                }
            }

            return new Brirera5IsopletingAlgorithm(new TaskExecutionContext(TaskReportVerbosityLevel.None))
                .Isoplete(dem, new IsopleteSettings { ElevationInterval = 20 });
        }

        [Fact]
        public void IsopletingAHillGivesOneClosedRingPerLevel()
        {
            IContoursSet contours = IsopleteHill();

            // Levels 40..100; 40 lies below every cell, so it has no line.
            Assert.Equal(new[] { 60.0, 80.0, 100.0 }, contours.EnumerateElevations().Select(e => e.Elevation).OrderBy(e => e).ToArray());
            // Null for the first, lowest level, which has nothing to compare against; the loop
            // walks the levels in rising order.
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

        [Fact]
        public void ContourBesideANoDataColumnRunsUpToTheLastColumnWithData()
        {
            // With the hill's last column missing, the 60 m ring is cut open there, and its ends lie
            // on the 50-70 m edges of the column before it (x = 5).
            IContourLine line = IsopleteHill(6).GetContoursForElevation(60).EnumerateLines().Single();
            Assert.False(line.IsClosed);
            Assert.Equal(5, line.Bounds.MaxX);
        }

        [Fact]
        public void ContoursStoredInSqliteAndAsShapefileReadBackWithTheirLevels()
        {
            IContoursSet contours = IsopleteHill();
            // Each level with the number of points of its lines.
            Func<IContoursSet, string> levels = set => string.Join(" ", set.EnumerateElevations().OrderBy(e => e.Elevation)
                .Select(e => e.Elevation + ":" + e.EnumerateLines().Sum(l => l.Points.PointsCount)));
            // Both data sources must reproduce exactly this string, so a lost level or a dropped
            // point fails the round trip.
            const string expected = "60:21 80:13 100:5";
            Assert.Equal(expected, levels(contours));

            // The finally block removes this directory even when an assertion fails.
            string dir = DataServicesChest.CreateTempDirectory();
            try
            {
                // The chest supplies the file system both data sources need, and it is disposed
                // before the directory is deleted.
                using (Chest chest = KartaStart.CreateChest())
                {
                    IFileSystem fileSystem = chest.Fetch<IFileSystem>().Instance;
                    var sqlite = new ContoursInSqliteDataSource(Path.Combine(dir, "contours.sqlite"), fileSystem);
                    sqlite.StoreContours(contours);
                    Assert.Equal(expected, levels(sqlite.FetchContours(20, contours.BoundingBox)));

                    var shapefile = new ContoursAsShapefileDataSource(Path.Combine(dir, "contours.shp"), fileSystem);
                    shapefile.StoreContours(contours);
                    // A shapefile keeps its attributes in a .dbf file beside the .shp, so this
                    // checks that the sidecar was written too.
                    Assert.True(File.Exists(Path.Combine(dir, "contours.dbf")));
                    Assert.Equal(expected, levels(shapefile.FetchContours(20, contours.BoundingBox)));
                }
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
