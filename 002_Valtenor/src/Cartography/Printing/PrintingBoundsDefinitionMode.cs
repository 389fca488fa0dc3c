namespace Valtenor.Cartography.Printing
{
	/// <summary>
	/// Uninitialized means neither the paper size nor the map area has been fixed yet.
	/// </summary>
	public enum PrintingBoundsDefinitionMode
	{
		Uninitialized,
		FixedPaperSize,
		FixedMapArea,

		/// <summary>
		/// Older names used by some callers: Undefined is Uninitialized, FixedSize and
		/// CenterWithFixedSize (a fixed paper frame kept around its centre) are FixedPaperSize,
		/// FixedScale (the free-style mode) is FixedMapArea.
		/// </summary>
		Undefined = Uninitialized,
		FixedSize = FixedPaperSize,
		CenterWithFixedSize = FixedPaperSize,
		FixedScale = FixedMapArea
	}
}
