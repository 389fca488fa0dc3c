using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Valtenor.Common.Parsing;
using Valtenor.OsmLibrary.Specifications.SpatialFunctions;

namespace Valtenor.OsmLibrary.Specifications
{
	/// <summary>
	/// A call of a registered function ("@name(arg, ...)"), on its own (the result read as a truth
	/// value) or compared with a value ("@name(...) &gt; 10", "@name(...) = text").
	/// </summary>
	public class FunctionCondition : ISpatialCondition
	{
		private readonly string functionName;
		private readonly List<FunctionArgument> arguments;
		private readonly TextPosition position;
		private string comparisonOperator;
		private string comparisonValue;

		/// <summary>
		/// Initializes a new instance of the <see cref="FunctionCondition"/> class.
		/// </summary>
		/// <param name="functionName">The function name (without '@').</param>
		/// <param name="arguments">The arguments.</param>
		/// <param name="position">Where the call starts in the condition text (for errors).</param>
		public FunctionCondition(string functionName, IEnumerable<FunctionArgument> arguments, TextPosition position)
		{
			if (functionName == null)
			{
				throw new ArgumentNullException("functionName");
			}

			this.functionName = functionName;
			this.arguments = new List<FunctionArgument>(arguments ?? Enumerable.Empty<FunctionArgument>());
			this.position = position;
		}

		/// <summary>
		/// Gets the function name.
		/// </summary>
		public string FunctionName
		{
			get { return this.functionName; }
		}

		/// <summary>
		/// Gets the arguments.
		/// </summary>
		public IList<FunctionArgument> Arguments
		{
			get { return this.arguments; }
		}

		/// <summary>
		/// Makes the condition compare the function result with a value.
		/// </summary>
		/// <param name="comparisonOperatorToUse">=, !=, &lt;, &lt;=, &gt; or &gt;=.</param>
		/// <param name="value">The value (a number for the ordering operators).</param>
		public void SetComparison(string comparisonOperatorToUse, string value)
		{
			this.comparisonOperator = comparisonOperatorToUse;
			this.comparisonValue = value;
		}

		/// <inheritdoc />
		public bool IsMatch(ITaggedObject obj, ISpatialConditionEvaluationContext context)
		{
			ISpatialConditionFunction function = context.FunctionsRegistry.GetFunction(this.functionName);
			object result = function.Evaluate(this.arguments, obj, context);
			if (this.comparisonOperator == null)
			{
				return ConditionValueComparison.IsTrue(result);
			}

			if (ConditionValueComparison.IsOrderingOperator(this.comparisonOperator))
			{
				double left, right;
				if (!ConditionValueComparison.TryGetNumber(result, out left)
					|| !ConditionValueComparison.TryGetNumber(this.comparisonValue, out right))
				{
					return false;
				}

				return ConditionValueComparison.CompareNumbers(left, this.comparisonOperator, right);
			}

			string resultText = result == null ? null : Convert.ToString(result, CultureInfo.InvariantCulture);
			bool equal = ConditionValueComparison.MatchesPattern(resultText, this.comparisonValue);
			return this.comparisonOperator == "!=" ? !equal : equal;
		}

		/// <inheritdoc />
		public void Validate(ISpatialConditionEvaluationContext context, IList<ParsingError> errors)
		{
			if (!context.FunctionsRegistry.HasFunction(this.functionName))
			{
				errors.Add(new ParsingError(this.position.Line, this.position.Column, string.Format(CultureInfo.InvariantCulture, "Unknown function '@{0}'", this.functionName)));
				return;
			}

			List<ParsingError> functionErrors = new List<ParsingError>();
			context.FunctionsRegistry.GetFunction(this.functionName).ValidateArguments(this.arguments, context, functionErrors);
			foreach (ParsingError error in functionErrors)
			{
				// errors without a position get the position of the call
				if (error.Line == 0 && error.Col == 0)
				{
					error.Line = this.position.Line;
					error.Col = this.position.Column;
				}

				errors.Add(error);
			}
		}

		public override string ToString()
		{
			string call = string.Format(CultureInfo.InvariantCulture, "@{0}({1})", this.functionName, string.Join(", ", this.arguments.Select(a => a.Value)));
			return this.comparisonOperator == null ? call : call + " " + this.comparisonOperator + " " + this.comparisonValue;
		}
	}
}
