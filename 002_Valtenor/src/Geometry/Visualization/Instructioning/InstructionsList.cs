using System.Collections.Generic;

namespace Valtenor.Geometry.Visualization.Instructioning
{
	/// <summary>
	/// Instruction sets in the order they are to be applied.
	/// </summary>
	public class InstructionsList
	{
		private readonly List<InstructionsSet> sets = new List<InstructionsSet>();

		public IEnumerable<InstructionsSet> Sets
		{
			get { return sets; }
		}

		public void AddSet(InstructionsSet set)
		{
			sets.Add(set);
		}
	}
}
