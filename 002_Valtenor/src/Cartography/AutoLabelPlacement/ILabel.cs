/*
 * Contract for a label that exposes its owner object and its placement strategy.
 */
using System;

namespace Valtenor.Cartography.AutoLabelPlacement
{
	public interface ILabel
	{
		Object Owner { get; }
		ILabelPlacementStrategy PlacementStrategy { get; }
	}
}
