using System.Collections.Generic;
using Valtenor.Common.Parsing;
using Valtenor.OsmLibrary.Functions;

namespace Valtenor.OsmLibrary.Specifications.SpatialFunctions
{
	/// <summary>
	/// A function usable in spatial conditions, for example "@isOneOf(highway, primary, secondary)".
	/// </summary>
	public interface ISpatialConditionFunction : IFunction
	{
		/// <summary>
		/// Evaluates the function for the object.
		/// </summary>
		/// <param name="args">The arguments.</param>
		/// <param name="taggedObject">The object the condition is matched against.</param>
		/// <param name="context">The evaluation context.</param>
		/// <returns>The result: a <see cref="bool"/>, a number, a string or <c>null</c>.</returns>
		object Evaluate(IList<FunctionArgument> args, ITaggedObject taggedObject, ISpatialConditionEvaluationContext context);

		/// <summary>
		/// Reports argument problems into the errors list.
		/// </summary>
		/// <param name="args">The arguments.</param>
		/// <param name="context">The evaluation context.</param>
		/// <param name="errors">The errors list.</param>
		void ValidateArguments(IList<FunctionArgument> args, ISpatialConditionEvaluationContext context, IList<ParsingError> errors);
	}
}
