/*
 * Turns a digital elevation raster into a triangle mesh with one vertex per cell, one texture
 * coordinate per cell and two triangles per square of four neighbouring cells. Each vertex is
 * placed in metres around the raster centre, with the cell value as its height. Generate runs the
 * vertex, texture and triangle passes in that order and hands the result to the world. The vertex
 * pass stores the raster centre in a field that the planar-to-metres conversion reads, so it must
 * run before any conversion. Every pass walks cells row by row, so cell (x, y) is entry y * width
 * + x in each array.
 */
using System.Diagnostics.CodeAnalysis;
using Valtenor.Common.Tasks;
using Valtenor.Geometry;
using Valtenor.SpatialReferencing;

namespace Karta.D3
{
    public class DemGeometryGenerator : ITerrainGeometryGenerator
    {
        /// <summary>
        /// Set by GeneratePositionVertices and read by FromPlanarToCartesian; it holds the centre
        /// of the raster most recently processed.
        /// </summary>
        private IPointD2 centerSurfaceLoc;
        private readonly ISrsRegistry srsRegistry;
        
        public DemGeometryGenerator(ISrsRegistry srsRegistry)
        {
            this.srsRegistry = srsRegistry;
        }

        public void Generate(ITaskExecutionContext context, World world)
        {
            Valtenor.Rasters.IRaster dem = world.Dem;
            GeometryDefinition def = new GeometryDefinition();
            GeneratePositionVertices(def, dem);
            GenerateTextureCoordinates(def, dem, world.TerrainTextureBitmap);
            GenerateTriangles(def, dem);
            world.TerrainGeometry = def;
        }

        private void GeneratePositionVertices(GeometryDefinition geo, Valtenor.Rasters.IRaster dem)
        {
            geo.Positions = new Vertex3Array(dem.RasterWidth * dem.RasterHeight);
            // Float division keeps the half cell: width 5 and height 4 ask for cell coordinates
            // (2.5, 2.0).
            centerSurfaceLoc = dem.GetCellCoordinates((double)(dem.RasterWidth / 2f), (double)(dem.RasterHeight / 2f));
            var srs = srsRegistry.GetSrsBySrid(dem.Srid);

            int index = 0;
            for (int y = 0; y < dem.RasterHeight; y++)
            {
                for (int x = 0; x < dem.RasterWidth; x++)
                {
                    var loc = dem.GetCellCoordinates(x, y);
                    // The cell value becomes z as stored, with no unit conversion.
                    var cartesian = FromPlanarToCartesian(srs, loc, dem.GetCellValueDouble(x, y).Value);
                    geo.Positions[index++] = cartesian;
                }
            }
        }

        private static void GenerateTextureCoordinates(GeometryDefinition geo, Valtenor.Rasters.IRaster dem, Valtenor.Rasters.IBitmapRaster textureBitmap)
        {
            // These bounds come from the texture bitmap, not the DEM, so u and v run from 0 to 1
            // across the bitmap's extent and fall outside that range for cells beyond it.
            var demBounds = textureBitmap.RasterBbox.Bounds;
            geo.TextureCoords = new Vertex2Array(dem.RasterWidth * dem.RasterHeight);
            int index = 0;
            for (int y = 0; y < dem.RasterHeight; y++)
            {
                for (int x = 0; x < dem.RasterWidth; x++)
                {
                    var loc = dem.GetCellCoordinates(x, y);
                    // Example: MinX 100, DeltaX 50 and cell X 125 give u = 0.5; v is measured
                    // upward from MinY with no flip.
                    var texture = new Vertex2((float)((loc.X - demBounds.MinX) / demBounds.DeltaX),
                            (float)((loc.Y - demBounds.MinY) / demBounds.DeltaY));
                    geo.TextureCoords[index++] = texture;
                }
            }
        }

        private static void GenerateTriangles(GeometryDefinition geo, Valtenor.Rasters.IRaster dem)
        {
            // A W by H raster yields (W-1)(H-1)*2 triangles, so 3 by 3 gives 8; a raster one cell
            // wide or high yields none.
            var tris = new TrianglesDefinitionUsingFixedArray((dem.RasterWidth - 1) * (dem.RasterHeight - 1) * 2);
            int triIndex = 0;
            for (int y = 0; y < dem.RasterHeight - 1; y++)
            {
                for (int x = 0; x < dem.RasterWidth - 1; x++)
                {
                    // Top-left vertex of the cell square: with width 3, cell (1,0) gives p0 = 1
                    // and the triangles (1,4,2) and (4,5,2).
                    int p0 = y * dem.RasterWidth + x;
                    // The first triangle is (x,y), (x,y+1), (x+1,y); the second is (x,y+1),
                    // (x+1,y+1), (x+1,y): counter-clockwise seen from above, as rows run south.
                    tris.AddTriangle(triIndex++, p0, p0 + dem.RasterWidth, p0 + 1);
                    tris.AddTriangle(triIndex++, p0 + dem.RasterWidth, p0 + dem.RasterWidth + 1, p0 + 1);
                }
            }
            geo.Triangles = tris;
        }
        
        private Vertex3 FromPlanarToCartesian(ISpatialReferenceSystem srs, IPointD2 planarPoint, double elevation)
        {
            // The offset from the centre is passed together with the centre as reference point;
            // the returned X and Y become the vertex x and y, narrowed to float.
            var p = srs.ConvertToMeters(centerSurfaceLoc, new PointD2(planarPoint.X - centerSurfaceLoc.X, planarPoint.Y - centerSurfaceLoc.Y));
            return new Vertex3((float)p.X, (float)p.Y, (float)elevation);
        }
    }

    /// <summary>
    /// Holds the mesh arrays; Generate fills Positions, TextureCoords and Triangles and leaves
    /// Normals untouched.
    /// </summary>
    public class GeometryDefinition
    {
        private Vertex3Array positions;
        private Vertex3Array normals;
        private Vertex2Array textureCoords;
        private TrianglesDefinitionUsingFixedArray triangles;

        public Vertex3Array Positions
        {
            get { return positions; }
            set { positions = value; }
        }

        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Normals")]
        public Vertex3Array Normals
        {
            get { return normals; }
            set { normals = value; }
        }

        public Vertex2Array TextureCoords
        {
            get { return textureCoords; }
            set { textureCoords = value; }
        }

        public TrianglesDefinitionUsingFixedArray Triangles
        {
            get { return triangles; }
            set { triangles = value; }
        }
    }
}
