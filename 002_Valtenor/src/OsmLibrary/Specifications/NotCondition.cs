using System;
using System.Collections.Generic;
using System.Globalization;
using Valtenor.Common.Parsing;

namespace Valtenor.OsmLibrary.Specifications
{
	/// <summary>
	/// The negation of a condition ("NOT x").
	/// </summary>
	public class NotCondition : ISpatialCondition
	{
		private readonly ISpatialCondition condition;

		/// <summary>
		/// Initializes a new instance of the <see cref="NotCondition"/> class.
		/// </summary>
		/// <param name="condition">The negated condition.</param>
		public NotCondition(ISpatialCondition condition)
		{
			if (condition == null)
			{
				throw new ArgumentNullException("condition");
			}

			this.condition = condition;
		}

		/// <summary>
		/// Gets the negated condition.
		/// </summary>
		public ISpatialCondition Condition
		{
			get { return this.condition; }
		}

		/// <inheritdoc />
		public bool IsMatch(ITaggedObject obj, ISpatialConditionEvaluationContext context)
		{
			return !this.condition.IsMatch(obj, context);
		}

		/// <inheritdoc />
		public void Validate(ISpatialConditionEvaluationContext context, IList<ParsingError> errors)
		{
			this.condition.Validate(context, errors);
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "NOT ({0})", this.condition);
		}
	}
}
