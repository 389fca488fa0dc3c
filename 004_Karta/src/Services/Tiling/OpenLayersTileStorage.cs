/*
 * Maps a tile to rootDirectory/zoom/x/y.png, with the platform separator and invariant-culture
 * numbers, e.g. zoom 5, x 17, y 11 gives root/5/17/11.png with '/'.
 */
using System.Globalization;
using System.IO;

namespace Karta.Services.Tiling
{
	public class OpenLayersTileStorage : ITileStorage
	{
		public string GetTileFileName(string rootDirectory, int zoomLevel, int tileX, int tileY)
		{
			string subPath = string.Format(CultureInfo.InvariantCulture, "{0}{3}{1}{3}{2}.png",
				zoomLevel, tileX, tileY, Path.DirectorySeparatorChar);

			return Path.Combine(rootDirectory, subPath);
		}
	}
}
