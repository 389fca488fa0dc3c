/*
 * Holds options handed to a bitmap file saver: colour depth, an optional minimum file size, and
 * whether saving depends on a fingerprint file with a configurable extension.
 */
namespace Valtenor.Rasters
{
	public class BitmapFileSaveSettings
	{
		private ColorDepth depth;
		private string fingerprintFileExtension = ".finger";

		public string FingerprintFileExtension
		{
			get { return fingerprintFileExtension; }
			set { fingerprintFileExtension = value; }
		}

		public long? MinimumFileSize
		{
			set; get;
		}

		public bool OnlySaveIfFingerprintIsDifferent
		{
			set; get;
		}

		public ColorDepth ColorDepth
		{
			get { return depth; }
			set { depth = value; }
		}
	}
}
