namespace Valtenor.OsmLibrary.Specifications.SpatialFunctions
{
	/// <summary>
	/// The functions available to spatial conditions, by name.
	/// </summary>
	public interface ISpatialConditionFunctionsRegistry
	{
		/// <summary>
		/// Determines whether a function with the name is registered (names ignore case).
		/// </summary>
		bool HasFunction(string functionName);

		/// <summary>
		/// Gets the function with the name; throws <see cref="System.Collections.Generic.KeyNotFoundException"/>
		/// if there is none.
		/// </summary>
		ISpatialConditionFunction GetFunction(string functionName);
	}
}
