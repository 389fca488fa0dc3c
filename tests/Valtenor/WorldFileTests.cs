using System;
using System.Collections.Generic;
using System.IO;
using Valtenor.Common.FileSystem;
using Valtenor.Geometry;
using Valtenor.Geometry.Rasters;
using Xunit;

namespace Tests.Valtenor
{
    public class WorldFileTests
    {
        [Fact]
        public void WorldFileIsSavedBesideTheBitmapFoundAndReadBack()
        {
            string dir = Path.Combine(Path.GetTempPath(), "worldfile-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                IFileSystem fileSystem = new DefaultFileSystem();
                var handler = new WorldFileHandler(fileSystem);
                string bitmapFile = Path.Combine(dir, "map.png");
                Assert.Null(handler.FindWorldFile(bitmapFile));

                string worldFileName = handler.ConstructWorldFileName(bitmapFile);
                Assert.Equal(Path.Combine(dir, "map.pgw"), worldFileName);
                var saved = new WorldFile(worldFileName)
                {
                    PixelSizeX = 2.5,
                    PixelSizeY = -2.5,
                    AxisXRotation = 0.125,
                    AxisYRotation = 0,
                    Coordinates = new PointD2(461000.25, 101000.75),
                };
                var generated = new List<string>();
                saved.Save(fileSystem, generated);

                Assert.Equal(new[] { worldFileName }, generated);
                Assert.Equal(worldFileName, handler.FindWorldFile(bitmapFile));
                Assert.Equal(
                    new[] { "2.5", "0.125", "0", "-2.5", "461000.25", "101000.75" },
                    File.ReadAllLines(worldFileName));

                var loaded = new WorldFile(worldFileName);
                loaded.Load(fileSystem);
                Assert.Equal(2.5, loaded.PixelSizeX);
                Assert.Equal(-2.5, loaded.PixelSizeY);
                Assert.Equal(0.125, loaded.AxisXRotation);
                Assert.Equal(new PointD2(461000.25, 101000.75), loaded.Coordinates);
                Assert.Throws<ArgumentException>(() => handler.FindWorldFile(Path.Combine(dir, "map.gif")));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
