using System.Collections.Generic;

namespace Valtenor.Geometry.Visualization.Instructioning
{
	/// <summary>
	/// A named group of instructions (for a geometry space: "layers", "relations" or a step).
	/// </summary>
	public class InstructionsSet
	{
		private readonly string name;
		private readonly List<Instruction> instructions = new List<Instruction>();

		public InstructionsSet(string name)
		{
			this.name = name;
		}

		public string Name
		{
			get { return name; }
		}

		public IEnumerable<Instruction> Instructions
		{
			get { return instructions; }
		}

		public void AddInstruction(Instruction instruction)
		{
			instructions.Add(instruction);
		}
	}
}
