using System.Drawing;

namespace Valtenor.Imaging.Algorithms.Filtering
{
	/// <summary>
	/// An image filter takes an image and applies to it a filter of some kind, to produce a
	/// transformed version of it.
	/// </summary>
	public interface IImageFilter
	{
		Bitmap FilterImage( Bitmap bitmap, ImageFilterSettings settings );
	}
}
