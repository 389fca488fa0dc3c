using Valtenor.Imaging;

namespace Valtenor.Rasters
{
	/// <summary>
	/// Writes bitmaps into files.
	/// </summary>
	public interface IBitmapFileSaver
	{
		/// <summary>
		/// Returns false when the settings led to the file not being written (too small, or the
		/// same fingerprint as the existing file).
		/// </summary>
		bool Save(IBitmap bitmap, string fileName, BitmapFileSaveSettings saveSettings);
	}
}
