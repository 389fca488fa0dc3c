/*
 * Collects the web map tiles to draw, each paired with the integer rectangle in the view where it
 * goes. A background flag and an intensity apply to the whole set.
 */
using System.Collections.Generic;

using Valtenor.Geometry;
using Karta.DataSources.WebMaps;

namespace Karta.Painting
{
    public class TilePlacement
    {
        private readonly CachedWebMapTile tile;
        private Bounds2Int viewRectangle;

        public TilePlacement(CachedWebMapTile tile, Bounds2Int viewRectangle)
        {
            this.tile = tile;
            this.viewRectangle = viewRectangle;
        }

        public CachedWebMapTile Tile
        {
            get { return tile; }
        }

        public Bounds2Int ViewRectangle
        {
            get { return viewRectangle; }
        }
    }

    public class TilePlacements
    {
        private bool drawInBackground;
        private List<TilePlacement> tiles;
        private double intensity;

        public TilePlacements(int tilesCount)
        {
            // The count only presizes the list; more or fewer tiles can still be added.
            tiles = new List<TilePlacement>(tilesCount);
        }

        public bool DrawInBackground
        {
            get { return drawInBackground; }
            set { drawInBackground = value; }
        }

        /// <summary>
        /// The list itself is returned, so callers can change it without going through AddTile.
        /// </summary>
        public IList<TilePlacement> Tiles
        {
            get { return tiles; }
        }

        public double Intensity
        {
            get { return intensity; }
            set { intensity = value; }
        }

        public void AddTile(TilePlacement tilePlacement)
        {
            tiles.Add(tilePlacement);
        }
    }
}
