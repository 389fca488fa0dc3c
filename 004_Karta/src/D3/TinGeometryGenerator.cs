/*
 * Builds terrain geometry from a world's elevation raster. Generate first simplifies the raster
 * into a triangulated network. GeneratePositionAndTextureVertices then turns each distinct raster
 * cell used by a triangle into a centred metric position and a texture coordinate.
 * GenerateTriangles writes index triples pointing at those vertices. The passes must run in that
 * order because they share tin, gridIndex and trianglesCounter.
 */
using System;
using System.Linq;
using Valtenor.DemLibrary.Algorithms.GarlandHeckbertTinSimplification;
using Valtenor.Geometry;
using Valtenor.SpatialReferencing;
using Valtenor.Common;
using Valtenor.Common.Tasks;
using Valtenor.Rasters;
using Valtenor.DataStructures;

namespace Karta.D3
{
    public class TinGeometryGenerator : ITerrainGeometryGenerator
    {
        private int pointLimit = 200000;
        private float errorThreshold = 1.0f;
        /// <summary>
        /// Multiplies every sampled elevation before conversion, so 2.0 doubles the vertical relief
        /// and the default 1.0 keeps raster values.
        /// </summary>
        private float elevationRatio = 1.0f;
        private IPointD2 centerSurfaceLoc;
        private World world;
        private GeometryDefinition geo;
        private GreedySubdivision tin;
        /// <summary>
        /// Maps a raster cell to its vertex slot, so a cell shared by several triangles gets one
        /// vertex.
        /// </summary>
        private GridIndex gridIndex;
        /// <summary>
        /// Counts faces in the vertex pass so the triangle pass can size its fixed array. It is
        /// then reused as the write index.
        /// </summary>
        private int trianglesCounter = 0;
        private readonly ISrsRegistry srsRegistry;
        private readonly ISrsTransformationService srsTransformationService;
        private Karta.D3.Vertex3 centerSurfaceCartesian;

        public TinGeometryGenerator(ISrsRegistry srsRegistry, ISrsTransformationService srsTransformationService)
        {
            this.srsRegistry = srsRegistry;
            this.srsTransformationService = srsTransformationService;
        }

        public int PointLimit
        {
            get { return pointLimit; }
            set { pointLimit = value; }
        }

        public float ErrorThreshold
        {
            get { return errorThreshold; }
            set { errorThreshold = value; }
        }

        public float ElevationRatio
        {
            get { return elevationRatio; }
            set { elevationRatio = value; }
        }

        public void Generate(ITaskExecutionContext context, World world)
        {
            context.Write("Generating terrain TIN with max. {0} mesh points and error threshold of {1}...", pointLimit, errorThreshold);
            this.world = world;

            IImportMask mask = new DummyImportMask();
            tin = new GreedySubdivision(world.Dem, mask);

            Greedy util = new Valtenor.DemLibrary.Algorithms.GarlandHeckbertTinSimplification.Greedy();
            util.GreedyInsertion(tin, errorThreshold, this.pointLimit);

            geo = new GeometryDefinition();
            GeneratePositionAndTextureVertices();
            GenerateTriangles();
            world.TerrainGeometry = geo;

            context.Write(
                "Terrain TIN generated ({0} mesh points and {1} triangles)",
                tin.PointsCount, 
                world.TerrainGeometry.Triangles.TrianglesCount);
        }

        private void GeneratePositionAndTextureVertices()
        {
            IRaster dem = world.Dem;
            ISpatialReferenceSystem srs = srsRegistry.GetSrsBySrid(dem.Srid);

            // obliczam pozycje srodka
            centerSurfaceLoc = dem.GetCellCoordinates(
                dem.RasterWidth / 2.0f, dem.RasterHeight / 2.0f);

            // obliczam rowniez pozycje srodka w koordynatach kartezjanskich, aby przyspieszyc konwersje
            centerSurfaceCartesian = new Vertex3(0, 0, 0);
            // The field is zeroed first because FromPlanarToCartesian subtracts it. With a zero
            // offset, this call returns the centre's own converted position, which every later
            // call then subtracts.
            centerSurfaceCartesian = FromPlanarToCartesian(srs, centerSurfaceLoc, 0.0);

            // Sizes both arrays to the TIN point count; slots no face uses are trimmed by Crop
            // below.
            int pointsCount = (int)(tin.PointsCount);
            geo.Positions = new Vertex3Array(pointsCount);
            geo.TextureCoords = new Vertex2Array(geo.Positions.Count);

            gridIndex = new GridIndex(dem.RasterWidth, dem.RasterHeight, pointsCount);

            trianglesCounter = 0;
            for (Triangle tri = tin.FirstFace; tri != null; tri = tri.NextFace)
            {
                Vec2 pos;
                pos = tri.Point1();
                // The (int) cast truncates, so a point at 12.7, 40.2 is keyed to cell 12, 40.
                // Corners repeated across faces are added once.
                AddVertex(srs, (int)pos.X, (int)pos.Y);

                pos = tri.Point2();
                AddVertex(srs, (int)pos.X, (int)pos.Y);

                pos = tri.Point3();
                AddVertex(srs, (int)pos.X, (int)pos.Y);

                trianglesCounter++;
            }

            // Crop sets Count to the number of distinct cells added, without shrinking the arrays.
            geo.Positions.Crop(gridIndex.Count);
            geo.TextureCoords.Crop(gridIndex.Count);
        }

        private void AddVertex(ISpatialReferenceSystem srs, int x, int y)
        {
            IRaster dem = world.Dem;
            IRaster texRaster = world.TerrainTextureBitmap;
            ISpatialReferenceSystem texSrs = srsRegistry.GetSrsBySrid(texRaster.Srid);
            Bounds2 texPlanarBounds = srsTransformationService.TransformBbox(texRaster.RasterBbox,
                4326).Bounds;

            if (!gridIndex.Contains(x, y))
            {
                int index = gridIndex.Add(x, y);
                IPointD2 planarPos = dem.GetCellCoordinates(x, y);
                // The elevation is scaled before conversion: with a ratio of 2, a value of 250
                // gives Z 500, since the centre's Z offset is 0.
                double elevation = dem.GetCellValueDouble(x, y).Value * elevationRatio;
                Vertex3 pos = FromPlanarToCartesian(srs, planarPos, elevation);
                geo.Positions[index] = pos;

                // Normalises the position within the texture bounds: with MinX 10, DeltaX 20 and X
                // 15, U is 0.25. Points outside the bounds fall below 0 or above 1.
                Vertex2 textCoord = new Vertex2(
                    (float)((planarPos.X - texPlanarBounds.MinX) / texPlanarBounds.DeltaX),
                    (float)((planarPos.Y - texPlanarBounds.MinY) / texPlanarBounds.DeltaY));
                geo.TextureCoords[index] = textCoord;
            }
        }

        private void GenerateTriangles()
        {
            geo.Triangles = new TrianglesDefinitionUsingFixedArray(trianglesCounter);

            trianglesCounter = 0;
            for (Triangle tri = tin.FirstFace; tri != null; tri = tri.NextFace)
            {
                Vec2 v1 = tri.Point1();
                int p1 = gridIndex.Get((int)v1.X, (int)v1.Y);
                Vec2 v2 = tri.Point2();
                int p2 = gridIndex.Get((int)v2.X, (int)v2.Y);
                Vec2 v3 = tri.Point3();
                int p3 = gridIndex.Get((int)v3.X, (int)v3.Y);

                // Corners are written in reverse order (3, 2, 1), which flips the winding relative
                // to the TIN's point order.
                geo.Triangles.AddTriangle(trianglesCounter++, p3, p2, p1);
            }
        }

        /// <summary>
        /// Converts a planar point to metres relative to centerSurfaceLoc, then shifts it by
        /// centerSurfaceCartesian. Z is the elevation minus the centre's Z, which is 0 after the
        /// centre pass.
        /// </summary>
        private Karta.D3.Vertex3 FromPlanarToCartesian(ISpatialReferenceSystem srs,
            IPointD2 planarPoint, double elevation)
        {
            IPointD2 planarPointMeters = srs.ConvertToMeters(centerSurfaceLoc, planarPoint);
            return new Vertex3(
                (float)(planarPointMeters.X - centerSurfaceCartesian.X),
                (float)(planarPointMeters.Y - centerSurfaceCartesian.Y),
                (float)(elevation - centerSurfaceCartesian.Z));
        }
    }
}
