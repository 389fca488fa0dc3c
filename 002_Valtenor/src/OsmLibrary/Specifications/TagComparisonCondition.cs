using System;
using System.Collections.Generic;
using System.Globalization;
using Valtenor.Common.Parsing;

namespace Valtenor.OsmLibrary.Specifications
{
	/// <summary>
	/// "key &lt; number" and the other ordering comparisons: the tag value is read as a number (in
	/// the invariant culture); a missing or non-numeric value never matches.
	/// </summary>
	public class TagComparisonCondition : ISpatialCondition
	{
		private readonly string key;
		private readonly string comparisonOperator;
		private readonly double value;

		/// <summary>
		/// Initializes a new instance of the <see cref="TagComparisonCondition"/> class.
		/// </summary>
		/// <param name="key">The tag key.</param>
		/// <param name="comparisonOperator">One of &lt;, &lt;=, &gt;, &gt;=.</param>
		/// <param name="value">The number to compare with.</param>
		public TagComparisonCondition(string key, string comparisonOperator, double value)
		{
			if (key == null)
			{
				throw new ArgumentNullException("key");
			}

			if (!ConditionValueComparison.IsOrderingOperator(comparisonOperator))
			{
				throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Unknown comparison operator '{0}'.", comparisonOperator), "comparisonOperator");
			}

			this.key = key;
			this.comparisonOperator = comparisonOperator;
			this.value = value;
		}

		/// <inheritdoc />
		public bool IsMatch(ITaggedObject obj, ISpatialConditionEvaluationContext context)
		{
			double tagNumber;
			if (!ConditionValueComparison.TryGetNumber(obj.GetTagValue(this.key), out tagNumber))
			{
				return false;
			}

			return ConditionValueComparison.CompareNumbers(tagNumber, this.comparisonOperator, this.value);
		}

		/// <inheritdoc />
		public void Validate(ISpatialConditionEvaluationContext context, IList<ParsingError> errors)
		{
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "TagComparisonCondition ({0}{1}{2})", this.key, this.comparisonOperator, this.value);
		}
	}
}
