using System.Drawing;

namespace Valtenor.Imaging.Algorithms.Resampling
{
	/// <summary>
	/// Represents an algorithm that is capable of downsampling (i.e. reducing resolution) of a bitmap.
	/// </summary>
	public interface IBitmapResamplingAlgorithm
	{
		/// <summary>
		/// Reduces the size of a bitmap by a specified reducion factor.
		/// </summary>
		Bitmap DownsampleBitmap( Bitmap bitmap, int reductionFactor );
	}
}
