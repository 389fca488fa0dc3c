/*
 * Horizontal or vertical direction, taken by split panels and two-panel layouts.
 */
namespace Deska.Texo
{
	public enum Orientation
	{
		Horizontal,

		Vertical,
	}
}
