namespace Valtenor.Cartography.Printing
{
	/// <summary>
	/// Uninitialized means neither the paper size nor the map area has been fixed yet.
	/// </summary>
	public enum PrintingBoundsDefinitionMode
	{
		Uninitialized,
		FixedPaperSize,
		FixedMapArea
	}
}
