using System;
using System.IO;
using Valtenor.Common.FileSystem;
using Valtenor.Common.Tasks;
using Valtenor.DemLibrary.Srtm;
using Valtenor.Geometry;
using Valtenor.Rasters;
using Xunit;

namespace Tests.Dem
{
    public class SrtmCellReadingTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "dem-srtm-" + Guid.NewGuid().ToString("N"));

        public SrtmCellReadingTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        [Fact]
        public void CustomSourceReadsHgtCellIntoMergedDem()
        {
            // An SRTM3 cell: 1201 x 1201 big-endian int16 samples, rows from north to south; the
            // sample in column x, row y holds x + 2y.
            const int side = 1201;
            var bytes = new byte[side * side * 2];
            for (int y = 0; y < side; y++)
            {
                for (int x = 0; x < side; x++)
                {
                    int value = x + 2 * y;
                    int offset = (y * side + x) * 2;
                    bytes[offset] = (byte)(value >> 8);
                    bytes[offset + 1] = (byte)value;
                }
            }

            File.WriteAllBytes(Path.Combine(dir, "N46E013.hgt"), bytes);
            var fileSystem = new DefaultFileSystem();
            var source = new CustomSrtmSourceFactory(new Hgt1FileReader(fileSystem), new Hgt3FileReader(fileSystem), fileSystem)
                .CreateCustomSrtm3Source("MyDem", dir);

            IRaster dem = source.FetchRaster(
                new TaskExecutionContext(TaskReportVerbosityLevel.None),
                new BoundingBox(4326, 13.2, 46.5, 13.3, 46.6));

            Assert.Equal(4326, dem.Srid);
            // 13.25E is column 0.25 * 1200 = 300 of the cell and 46.55N is row 0.45 * 1200 = 540.
            Point2<int> cell = RasterUtils.GetCellLocalCoordinates(dem, new PointD2(13.25, 46.55));
            Assert.Equal((short)(300 + 2 * 540), dem.GetCellValueInt16(cell.X, cell.Y));
        }
    }
}
