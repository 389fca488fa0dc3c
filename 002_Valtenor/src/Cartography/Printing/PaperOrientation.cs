/*
 * Two-value enum that chooses landscape or portrait paper for printing.
 */
namespace Valtenor.Cartography.Printing
{
	public enum PaperOrientation
	{
		Landscape,
		Portrait
	}
}
