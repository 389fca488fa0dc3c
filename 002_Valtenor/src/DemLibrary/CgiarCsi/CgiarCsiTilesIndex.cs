/*
 * Keeps a 72 by 24 grid of flags recording which tiles exist, stored in one flat bool array row by
 * row with one-based coordinates. Both public methods check the coordinates first, so out-of-range
 * input throws instead of reading or writing a wrong slot.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Valtenor.DemLibrary.CgiarCsi
{
    public class CgiarCsiTilesIndex : ICgiarCsiTilesIndex
    {
        #region Constructors

        public CgiarCsiTilesIndex()
        {
            InitializeArray();
        }

        #endregion

        public const int MaxX = 72;
        public const int MaxY = 24;
        private bool[] data;

        #region ICgiarCsiTilesIndex Members

        public bool TileExists(int x, int y)
        {
            CheckCoordinates(x, y);
            return data[CalculateDataIndex(x, y)];
        }

        public void MarkTileAsExists(int x, int y)
        {
            CheckCoordinates(x, y);
            data[CalculateDataIndex(x, y)] = true;
        }

        #endregion

        #region Helper methods

        private static int CalculateDataIndex(int x, int y)
        {
            // Row-major mapping from one-based coordinates: (1,1) gives 0, and (72,24) gives 71 +
            // 23 * 72 = 1727, the last slot of the 1728-element array.
            return x - 1 + (y - 1) * MaxX;
        }

        private static void CheckCoordinates(int x, int y)
        {
            if (x < 1 || x > MaxX)
                throw new ArgumentOutOfRangeException("x");
            if (y < 1 || y > MaxY)
                throw new ArgumentOutOfRangeException("y");
        }

        private void InitializeArray()
        {
            // A new bool array starts all false, so every tile reads as missing until it is
            // marked.
            data = new bool[MaxX * MaxY];
            data.Initialize();
        }
        #endregion
    }
}
