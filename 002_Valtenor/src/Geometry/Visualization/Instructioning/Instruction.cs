using System.Collections.Generic;
using System.Globalization;

namespace Valtenor.Geometry.Visualization.Instructioning
{
	/// <summary>
	/// A named instruction with positional (anonymous) arguments and named arguments, such as
	/// point("p1", "vertices", 10, 20, 3) or a layer with color="red".
	/// </summary>
	public class Instruction
	{
		private readonly string name;
		private readonly List<InstructionArgument> anonymousArgs = new List<InstructionArgument>();
		private readonly Dictionary<string, InstructionArgument> namedArgs = new Dictionary<string, InstructionArgument>();

		public Instruction(string name)
		{
			this.name = name;
		}

		public string Name
		{
			get { return name; }
		}

		public IList<InstructionArgument> AnonymousArgs
		{
			get { return anonymousArgs; }
		}

		/// <summary>
		/// Adds the argument: to the named ones when it has a name (replacing an earlier one of the
		/// same name), else to the anonymous ones.
		/// </summary>
		public void AddArgument(InstructionArgument argument)
		{
			if (argument.Name == null)
				anonymousArgs.Add(argument);
			else
				namedArgs[argument.Name] = argument;
		}

		public bool HasArgument(string argumentName)
		{
			return namedArgs.ContainsKey(argumentName);
		}

		/// <exception cref="KeyNotFoundException">There is no argument of the name.</exception>
		public object GetArgument(string argumentName)
		{
			InstructionArgument argument;
			if (!namedArgs.TryGetValue(argumentName, out argument))
			{
				throw new KeyNotFoundException(string.Format(
					CultureInfo.InvariantCulture, "Instruction '{0}' has no argument '{1}'.", name, argumentName));
			}
			return argument.Value;
		}
	}
}
