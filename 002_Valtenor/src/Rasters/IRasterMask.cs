namespace Valtenor.Rasters
{
	/// <summary>
	/// A grid of masked/unmasked flags.
	/// </summary>
	public interface IRasterMask
	{
		bool IsMasked(int x, int y);
		void SetMask(int x, int y, bool value);
		/// <summary>
		/// Masked cells black, the others transparent.
		/// </summary>
		System.Drawing.Bitmap ToBitmap();
	}
}
