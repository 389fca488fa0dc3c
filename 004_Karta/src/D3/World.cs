using Valtenor.Rasters;

namespace Karta.D3
{
    /// <summary>
    /// A 3D world to export: the elevation model, the bitmap draped over it as the terrain texture,
    /// and the terrain mesh a terrain geometry generator builds from them.
    /// </summary>
    public class World
    {
        private readonly string id;
        private readonly IRaster dem;
        private readonly IBitmapRaster terrainTextureBitmap;
        private string title;
        private string description;
        private GeometryDefinition terrainGeometry;

        /// <summary>
        /// The id also names the exported model file, e.g. "Alps" gives "Alps.dae".
        /// </summary>
        public World(string id, IRaster dem, IBitmapRaster terrainTextureBitmap)
        {
            this.id = id;
            this.dem = dem;
            this.terrainTextureBitmap = terrainTextureBitmap;
        }

        public string Id
        {
            get { return id; }
        }

        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        public IRaster Dem
        {
            get { return dem; }
        }

        public IBitmapRaster TerrainTextureBitmap
        {
            get { return terrainTextureBitmap; }
        }

        /// <summary>
        /// Null until a terrain geometry generator has run on this world.
        /// </summary>
        public GeometryDefinition TerrainGeometry
        {
            get { return terrainGeometry; }
            set { terrainGeometry = value; }
        }
    }
}
