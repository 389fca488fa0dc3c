using System;
using System.Collections.Generic;
using Valtenor.Geometry;

namespace Valtenor.Cartography.AutoLabelPlacement
{
	/// <summary>
	/// Represents a unique placement for its Label predicated on a set of rectangular coverage areas that the 
	/// placement occupies on a single map.
	/// </summary>
	public interface ILabelPlacement
	{
		int PlacementId { get; set; }
		ILabel Label { get; }
		bool IsHidden { get; }
		/// <summary>
		/// Overlap checks use these rectangles; PlacementMbr is their bounding box.
		/// </summary>
		IList<Bounds2> Coverages { get; }
		Valtenor.Geometry.Bounds2 PlacementMbr { get; }
		float PlacementValue { get; }

		/// <summary>
		/// Takes the generator as a parameter so a seeded run can be repeated.
		/// </summary>
		void ChangePlacementRandomly( Random rnd );
		ILabelPlacement ClonePlacement();
		/// <summary>
		/// A hidden placement stays in the set but is not drawn.
		/// </summary>
		void Hide();
		void Show();
	}
}
