namespace Valtenor.Geometry.Visualization.Instructioning
{
	/// <summary>
	/// One argument of an instruction: a value, with a name when the argument is named.
	/// </summary>
	public class InstructionArgument
	{
		private readonly string name;
		private readonly object value;

		public InstructionArgument(object value)
			: this(null, value)
		{
		}

		public InstructionArgument(string name, object value)
		{
			this.name = name;
			this.value = value;
		}

		/// <summary>
		/// Null for an anonymous (positional) argument.
		/// </summary>
		public string Name
		{
			get { return name; }
		}

		public object Value
		{
			get { return value; }
		}
	}
}
