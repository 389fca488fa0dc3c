using System;
using System.Collections.Generic;
using System.Globalization;

namespace Valtenor.OsmLibrary.Specifications.SpatialFunctions
{
	/// <summary>
	/// Registry of the spatial condition functions given at construction.
	/// </summary>
	public class SpatialConditionFunctionsRegistry : ISpatialConditionFunctionsRegistry
	{
		private readonly Dictionary<string, ISpatialConditionFunction> functions =
			new Dictionary<string, ISpatialConditionFunction>(StringComparer.OrdinalIgnoreCase);

		/// <summary>
		/// Initializes a new instance of the <see cref="SpatialConditionFunctionsRegistry"/> class.
		/// </summary>
		/// <param name="functions">The functions; two with the same name throw.</param>
		public SpatialConditionFunctionsRegistry(IEnumerable<ISpatialConditionFunction> functions)
		{
			if (functions == null)
			{
				return;
			}

			foreach (ISpatialConditionFunction function in functions)
			{
				if (this.functions.ContainsKey(function.FunctionName))
				{
					throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "The spatial condition function '{0}' is registered twice.", function.FunctionName), "functions");
				}

				this.functions.Add(function.FunctionName, function);
			}
		}

		/// <inheritdoc />
		public bool HasFunction(string functionName)
		{
			return this.functions.ContainsKey(functionName);
		}

		/// <inheritdoc />
		public ISpatialConditionFunction GetFunction(string functionName)
		{
			ISpatialConditionFunction function;
			if (!this.functions.TryGetValue(functionName, out function))
			{
				throw new KeyNotFoundException(string.Format(CultureInfo.InvariantCulture, "Unknown spatial condition function '@{0}'.", functionName));
			}

			return function;
		}
	}
}
