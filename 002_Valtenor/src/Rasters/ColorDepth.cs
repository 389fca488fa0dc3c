namespace Valtenor.Rasters
{
	/// <summary>
	/// Colour depth of a saved bitmap; the default is full 32-bit ARGB.
	/// </summary>
	public enum ColorDepth
	{
		Bits32,
		/// <summary>
		/// 8-bit palette.
		/// </summary>
		Bits8,
	}
}
