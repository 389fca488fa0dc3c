using System;
using Valtenor.Geometry;

namespace Valtenor.Cartography.AutoLabelPlacement
{
	/// <summary>
	/// Represents a strategy of placing a single label.
	/// </summary>
	/// <remarks>
	/// Implementations of this interface donot take any collisions at all into consideration. 
	/// </remarks>
	public interface ILabelPlacementStrategy : IDisposable
	{
		/// <summary>
		/// Gives the best position for a lone label, without regard to collisions.
		/// </summary>
		ILabelPlacement PlaceLabelIdeally( ILabel label );
	}
}
