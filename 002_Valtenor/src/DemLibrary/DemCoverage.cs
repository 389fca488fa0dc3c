/*
 * Three-level enum that tells whether DEM data covers none, part or all of an area.
 */
namespace Valtenor.DemLibrary
{
	public enum DemCoverage
	{
		None,
		Partial,
		Full
	}
}
