/*
 * Holds a single string argument, fixed at construction and exposed read-only through Value.
 */
namespace Valtenor.OsmLibrary.Specifications.SpatialFunctions
{
	public class FunctionArgument
	{
		#region Fields
		private readonly string value;
		#endregion

		#region Constructors
		public FunctionArgument(string value)
		{
			// Stored without checks, so a null or empty string is kept as given.
			this.value = value;
		}
		#endregion

		#region Properties
		public string Value
		{
			get { return value; }
		}
		#endregion
	}
}
