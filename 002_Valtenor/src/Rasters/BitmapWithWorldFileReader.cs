/*
 * Implements the raster file reader interface; ReadFromFile throws NotImplementedException for
 * every input.
 */
using System;

namespace Valtenor.Rasters
{
	public class BitmapWithWorldFileReader : IRasterFileReader
	{
		public IRaster ReadFromFile(string fileName)
		{
			throw new System.NotImplementedException();
		}

		public BitmapWithWorldFileReader()
		{
		}

	}
}
