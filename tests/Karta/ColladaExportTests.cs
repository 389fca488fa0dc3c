using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Karta.D3;
using Karta.D3.Collada;
using Valtenor.Common.FileSystem;
using Valtenor.Common.Tasks;
using Valtenor.Geometry;
using Valtenor.Imaging;
using Valtenor.Rasters;
using Valtenor.SpatialReferencing;
using Xunit;

namespace Tests.Karta
{
    public class ColladaExportTests
    {
        private static readonly XNamespace Dae = "http://www.collada.org/2005/11/COLLADASchema";

        [Fact]
        public void ExportsDemMeshWithTextureMovedNextToModel()
        {
            string dir = Path.Combine(Path.GetTempPath(), "k3-collada-" + Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            try
            {
                // 3 x 3 DEM on the British grid (27700), 10 m cells, heights 100 + 10 * index.
                var dem = new GenericDoubleRaster(3, 3, new PointD2(1000, 2000), 10, -10, -9999) { Srid = 27700 };
                dem.Initialize();
                for (int y = 0; y < 3; y++)
                    for (int x = 0; x < 3; x++)
                        dem.SetCellValue(x, y, (double?)(100 + 10 * (y * 3 + x)));

                string texturePath = Path.Combine(dir, "texture-source.png");
                using (var bmp = new Bitmap(3, 3))
                    bmp.Save(texturePath, ImageFormat.Png);
                var texture = new BitmapRaster(new GdiBitmap(new Bitmap(3, 3)), 27700, new PointD2(1000, 2000), 10, -10)
                {
                    FileName = texturePath
                };

                var world = new World("Hills", dem, texture) { Title = "Hills", Description = "test" };
                var context = new TaskExecutionContext(TaskReportVerbosityLevel.Normal);
                new DemGeometryGenerator(new SrsRegistry(null)).Generate(context, world);

                string outDir = Path.Combine(dir, "out");
                var files = new WorldToColladaExporter(new DefaultFileSystem(), new ApplicationInfo())
                    .Export(context, world, outDir);

                Assert.Equal(Path.Combine(outDir, "Hills.dae"), files[0]);
                Assert.Equal(Path.Combine(outDir, "images", "TerrainTexture.png"), files[1]);
                Assert.False(File.Exists(texturePath));
                Assert.True(File.Exists(files[1]));

                XDocument doc = XDocument.Load(files[0]);
                Assert.Equal("1.4.1", doc.Root.Attribute("version").Value);
                Assert.Equal("Z_UP", doc.Descendants(Dae + "up_axis").Single().Value);

                XElement positions = doc.Descendants(Dae + "float_array")
                    .Single(e => (string)e.Attribute("id") == "TerrainGeometryPositionArray");
                Assert.Equal("27", positions.Attribute("count").Value);
                float[] xyz = positions.Value.Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries)
                    .Select(v => float.Parse(v, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
                Assert.Equal(Enumerable.Range(0, 9).Select(i => 100f + 10 * i), Enumerable.Range(0, 9).Select(i => xyz[i * 3 + 2]));

                XElement triangles = doc.Descendants(Dae + "triangles").Single();
                Assert.Equal("8", triangles.Attribute("count").Value);
                Assert.Equal("TerrainMaterial", triangles.Attribute("material").Value);
                Assert.Equal(24, triangles.Element(Dae + "p").Value.Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries).Length);
                Assert.Equal("images/TerrainTexture.png", doc.Descendants(Dae + "image").Single().Element(Dae + "init_from").Value);
                Assert.Equal("#HillsScene", doc.Descendants(Dae + "instance_visual_scene").Single().Attribute("url").Value);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
