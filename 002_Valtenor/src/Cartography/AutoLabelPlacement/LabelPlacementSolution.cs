using System.Collections.Generic;

namespace Valtenor.Cartography.AutoLabelPlacement
{
	/// <summary>
	/// One placement for every label of a LabelPlacementProblem (placement i belongs to label i),
	/// with the solution's cost: the sum of the placements' values plus a penalty per overlapping
	/// pair. Lower is better.
	/// </summary>
	public class LabelPlacementSolution
	{
		private readonly ILabelPlacement[] placements;
		private double value;
		private Dictionary<object, List<ILabelPlacement>> placementsByOwner;

		public LabelPlacementSolution(ILabelPlacement[] placements, double value)
		{
			this.placements = placements;
			this.value = value;
		}

		public int PlacementsCount
		{
			get { return placements.Length; }
		}

		public double Value
		{
			get { return value; }
		}

		public ILabelPlacement GetPlacement(int index)
		{
			return placements[index];
		}

		/// <summary>
		/// The placements of the labels owned by a map element (hidden ones included), in the order
		/// the element added its labels.
		/// </summary>
		public IEnumerable<ILabelPlacement> EnumerateLabelsForMapElement(object mapElement)
		{
			if (placementsByOwner == null)
			{
				placementsByOwner = new Dictionary<object, List<ILabelPlacement>>();
				foreach (ILabelPlacement placement in placements)
				{
					object owner = placement.Label.Owner;
					if (owner == null)
					{
						continue;
					}

					List<ILabelPlacement> list;
					if (!placementsByOwner.TryGetValue(owner, out list))
					{
						list = new List<ILabelPlacement>();
						placementsByOwner.Add(owner, list);
					}

					list.Add(placement);
				}
			}

			List<ILabelPlacement> result;
			if (mapElement != null && placementsByOwner.TryGetValue(mapElement, out result))
			{
				return result;
			}

			return new ILabelPlacement[0];
		}

		/// <summary>
		/// A copy whose placements are cloned, so later changes to this solution do not reach it.
		/// </summary>
		public LabelPlacementSolution Clone()
		{
			var clonedPlacements = new ILabelPlacement[placements.Length];
			for (int i = 0; i < placements.Length; i++)
			{
				clonedPlacements[i] = placements[i].ClonePlacement();
			}

			return new LabelPlacementSolution(clonedPlacements, value);
		}

		/// <summary>
		/// Replaces the placement of label index; the solver calls it when it accepts a move.
		/// </summary>
		internal void ChangePlacement(int index, ILabelPlacement placement, double newValue)
		{
			placements[index] = placement;
			value = newValue;
			placementsByOwner = null;
		}
	}
}
