/*
 * Two-value enum that tells whether an adjacency is horizontal or vertical.
 */
namespace Valtenor.DemLibrary.Isopleting
{
	public enum AdjacencyType
	{
		Horizontal,
		Vertical
	}
}
