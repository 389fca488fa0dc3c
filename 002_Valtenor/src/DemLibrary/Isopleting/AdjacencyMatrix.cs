/*
 * For one elevation, records which edges between neighbouring raster cells a contour crosses.
 * Storage is a (2W-1) by (2H-1) grid: cell (x,y) sits at (2x,2y), and positions with odd x+y are
 * the edges between cells, with odd x for horizontal and odd y for vertical edges.
 * CalculateAdjacency fills the edges with 1 when the elevation is crossed going up in the positive
 * direction and 2 when going down. IsAdjacent reads them, and the tracing code zeroes each edge as
 * it consumes it.
 */
using System;
using Valtenor.DataStructures;
using Valtenor.Rasters;

namespace Valtenor.DemLibrary.Isopleting
{
    /// <summary>
    /// Points in matrix are mutually related acording to their possition. Following graphic is showing points's
    /// relative indeciesm for correct access, whereby you would acces adjecency for point 0x0 in raster through
    /// <code>storage[1, 0]</code>:
    /// 1---2---3
    /// | /|\ /|\
    /// |/ | X | \
    /// 0---1---2
    /// |\ | X | /|
    /// | \|/ \|/ |
    /// 1---2---3
    /// |
    /// </summary>
    internal sealed class AdjacencyMatrix
    {
        private readonly Array2<byte> storage;
        
        public AdjacencyMatrix(IRaster dem)
        {
            // Example: a 3 by 2 raster gives a 5 by 3 storage grid.
            this.storage = new Array2<byte>(dem.RasterWidth * 2 - 1, dem.RasterHeight * 2 - 1);
        }

        public int Height
        {
            get { return storage.Height; }
        }

        public int Width
        {
            get { return storage.Width; }
        }

        public Array2<byte> Storage
        {
            get { return storage; }
        }

        /// <summary>
        /// Each cell is compared only with its right and lower neighbour, so every edge is visited
        /// once. An edge is crossed when one side is at or below the elevation and the other
        /// strictly above it. Example: a cell at 10 with a right neighbour at 30 and elevation 20
        /// gives 10 &lt;= 20 &lt; 30, so the horizontal edge is marked 1; with the values swapped
        /// it is marked 2. Two equal values never mark an edge.
        /// </summary>
        public void CalculateAdjacency(IRaster dem, double elevation)
        {
            for (int x = 0; x < dem.RasterWidth; x++)
            {
                for (int y = 0; y < dem.RasterHeight; y++)
                {
                    double? value = dem.GetCellValueDouble(x, y);
                    // A cell without a value produces no edges at all, including toward its
                    // neighbours.
                    if (value != null)
                    {
                        double? neighbour;

                        // The last column has no right neighbour, and the last row below has no
                        // lower one.
                        if (x < dem.RasterWidth - 1)
                        {
                            neighbour = dem.GetCellValueDouble(x + 1, y);
                            // A missing right neighbour skips only the horizontal edge of this cell.
                            if (neighbour != null)
                            {
                                if (value.GetValueOrDefault() <= elevation && elevation < neighbour.GetValueOrDefault())
                                    MarkAdjacent(x, y, AdjacencyType.Horizontal, true);
                                else if (neighbour.GetValueOrDefault() <= elevation && elevation < value.GetValueOrDefault())
                                    MarkAdjacent(x, y, AdjacencyType.Horizontal, false);
                            }
                        }

                        if (y < dem.RasterHeight - 1)
                        {
                            neighbour = dem.GetCellValueDouble(x, y + 1);
                            if (neighbour != null)
                            {
                                if (value.GetValueOrDefault() <= elevation && elevation < neighbour.GetValueOrDefault())
                                    MarkAdjacent(x, y, AdjacencyType.Vertical, true);
                                else if (neighbour.GetValueOrDefault() <= elevation && elevation < value.GetValueOrDefault())
                                    MarkAdjacent(x, y, AdjacencyType.Vertical, false);
                            }
                        }
                    }
                }
            }
        }

        public bool IsAdjacent(int x, int y)
        {
            // Even x+y positions are cell positions or the unused odd-odd centres, never edges, so
            // asking about them is treated as an error.
            if ((x + y) % 2 == 0)
                throw new InvalidOperationException();

            return storage.GetValue(x, y) != 0;
        }

        private void MarkAdjacent(int cellX, int cellY, AdjacencyType adjacencyType, bool positiveDirection)
        {
            switch (adjacencyType)
            {
                case AdjacencyType.Horizontal:
                    // Example: a horizontal edge for cell (2,1) is stored at (5,2), and a vertical
                    // edge for the same cell is stored at (4,3).
                    storage.SetValue((byte)(positiveDirection ? 1 : 2), cellX * 2 + 1, cellY * 2);
                    break;
                case AdjacencyType.Vertical:
                    storage.SetValue((byte)(positiveDirection ? 1 : 2), cellX * 2, cellY * 2 + 1);
                    break;
                default:
                    throw new InvalidOperationException();
            }
        }
    }
}
