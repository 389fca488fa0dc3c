/*
 * Holds one tile's zoom level, column, row and encoded image bytes, all fixed at construction; the
 * saver builds these with converted rows and passes lists of them to a file session.
 */
using System.Diagnostics.CodeAnalysis;

namespace Karta.Services.Tiling.MBTiles
{
	public class MBTile
	{
		public MBTile(int zoom, int x, int y, byte[] tileData)
		{
			this.zoom = zoom;
			this.x = x;
			this.y = y;
			this.tileData = tileData;
		}

		public int Zoom
		{
			get
			{
				return zoom;
			}
		}

		public int X
		{
			get
			{
				return x;
			}
		}

		public int Y
		{
			get
			{
				return y;
			}
		}

		/// <summary>
		/// The getter returns the same array the constructor received, so a change through either
		/// reference shows in the tile.
		/// </summary>
		[SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays")]
		public byte[] TileData
		{
			get
			{
				return tileData;
			}
		}

		private readonly int zoom;
		private readonly int x;
		private readonly int y;
		private readonly byte[] tileData;
	}
}
