using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Valtenor.Cartography.AutoLabelPlacement
{
	/// <summary>
	/// The labels of a map that are to be placed together, so that they avoid each other.
	/// </summary>
	public class LabelPlacementProblem
	{
		private readonly List<ILabel> labels = new List<ILabel>();

		public int LabelsCount
		{
			get { return labels.Count; }
		}

		/// <summary>
		/// The labels in the order they were added.
		/// </summary>
		public IList<ILabel> Labels
		{
			get { return new ReadOnlyCollection<ILabel>(labels); }
		}

		public void AddLabel(ILabel label)
		{
			labels.Add(label);
		}
	}
}
