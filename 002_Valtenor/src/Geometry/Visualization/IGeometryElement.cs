/*
 * Named, layered element contract with an integer creation time and an optional removal time.
 */
using System.Diagnostics.CodeAnalysis;

namespace Valtenor.Geometry.Visualization
{
	public interface IGeometryElement
	{
		string ElementName { get; set; }
		string Layer { get; set; }
		int CreatedTime { get; set; }
		int? RemovedTime { get; set; }
	}
}
