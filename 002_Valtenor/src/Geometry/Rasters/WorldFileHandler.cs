/*
 * Names and finds world files for bitmaps, using the candidate list from
 * WorldFile.ListPossibleWorldFileNames. The first candidate is the name used when creating a world
 * file, and lookup probes the candidates in list order through the injected file system.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Valtenor.Common.FileSystem;

namespace Valtenor.Geometry.Rasters
{
	public class WorldFileHandler : IWorldFileHandler
	{
		private readonly IFileSystem fileSystem;

		public WorldFileHandler(IFileSystem fileSystem)
		{
			this.fileSystem = fileSystem;
		}

		public string ConstructWorldFileName(string bitmapFileName)
		{
			return WorldFile.ListPossibleWorldFileNames(bitmapFileName)[0];
		}

		public string FindWorldFile(string bitmapFileName)
		{
			// The extension test ignores case, so "MAP.PNG" passes, while any other extension,
			// such as ".gif", throws ArgumentException instead of returning null.
			if (bitmapFileName.EndsWith(".jpg", StringComparison.OrdinalIgnoreCase)
				|| bitmapFileName.EndsWith(".jpeg", StringComparison.OrdinalIgnoreCase)
				|| bitmapFileName.EndsWith(".png", StringComparison.OrdinalIgnoreCase)
				|| bitmapFileName.EndsWith(".bmp", StringComparison.OrdinalIgnoreCase)
				|| bitmapFileName.EndsWith(".tiff", StringComparison.OrdinalIgnoreCase)
				|| bitmapFileName.EndsWith(".tif", StringComparison.OrdinalIgnoreCase))
			{
				IList<string> worldFileNamesList = WorldFile.ListPossibleWorldFileNames(bitmapFileName);
				string worldFileName = null;
				foreach (string fileName in worldFileNamesList)
				{
					if (fileSystem.DoesFileExist(fileName))
					{
						worldFileName = fileName;
						break;
					}
				}

				// The first existing candidate wins; null means the bitmap type is supported but
				// no candidate world file exists.
				return worldFileName;
			}

			throw new ArgumentException(String.Format(CultureInfo.InvariantCulture, "The bitmap '{0}' could not be loaded - georeferenced bitmap file format is not supported.",
				bitmapFileName));
		}
	}
}
