/*
 * Creates a world file for a bitmap, named by the first candidate name and filled with the
 * bitmap's origin and cell sizes.
 */
using Valtenor.Rasters;

namespace Valtenor.Geometry.Rasters
{
	public class WorldFileType : IBitmapGeoreferenceSidecarFileType
	{
		public IBitmapGeoreferenceSidecarFile CreateSidecarFile(IBitmapRaster bitmap)
		{
			return new WorldFile(WorldFile.ListPossibleWorldFileNames(bitmap.FileName)[0])
			{
				Coordinates = bitmap.Origin,
				PixelSizeX = bitmap.CellWidth,
				PixelSizeY = bitmap.CellHeight
			};
		}
	}
}
