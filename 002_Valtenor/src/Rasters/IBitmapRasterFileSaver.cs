using System.Collections.Generic;

namespace Valtenor.Rasters
{
	/// <summary>
	/// Writes an <see cref="IBitmapRaster"/> as a bitmap file plus its georeferencing sidecar.
	/// </summary>
	public interface IBitmapRasterFileSaver
	{
		/// <summary>
		/// Adds every file written to generatedFiles.
		/// </summary>
		void Save(IBitmapRaster raster, string fileName, BitmapFileSaveSettings saveSettings, IList<string> generatedFiles);
	}
}
