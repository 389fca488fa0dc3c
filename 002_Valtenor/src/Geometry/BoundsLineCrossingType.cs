/*
 * Enum that names which bounds edge a line crosses, with None as zero.
 */
namespace Valtenor.Geometry
{
	public enum BoundsLineCrossingType : int
	{
		None = 0,
		CrossesMinY = 1,
		CrossesMaxX = 2,
		CrossesMaxY = 3,
		CrossesMinX = 4
	}
}
