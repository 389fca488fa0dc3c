using System;
using System.Collections.Generic;
using System.Linq;
using Valtenor.Common.Parsing;

namespace Valtenor.OsmLibrary.Specifications
{
	/// <summary>
	/// Several conditions joined by one operator (AND, OR). Evaluation stops at the first condition whose
	/// result decides the whole.
	/// </summary>
	public abstract class JoinedConditions : ISpatialCondition
	{
		private readonly List<ISpatialCondition> conditions;
		private readonly bool decidingResult;
		private readonly string operatorText;

		/// <summary>
		/// Initializes a new instance of the <see cref="JoinedConditions"/> class.
		/// </summary>
		/// <param name="conditions">The conditions, at least one.</param>
		/// <param name="decidingResult">The result of one condition that decides the whole: false for AND, true for OR.</param>
		/// <param name="operatorText">The operator shown between the conditions.</param>
		protected JoinedConditions(IEnumerable<ISpatialCondition> conditions, bool decidingResult, string operatorText)
		{
			if (conditions == null)
			{
				throw new ArgumentNullException("conditions");
			}

			this.conditions = new List<ISpatialCondition>(conditions);
			if (this.conditions.Count == 0)
			{
				throw new ArgumentException("At least one condition is needed.", "conditions");
			}

			this.decidingResult = decidingResult;
			this.operatorText = operatorText;
		}

		/// <summary>
		/// Gets the conditions.
		/// </summary>
		public IList<ISpatialCondition> Conditions
		{
			get { return this.conditions; }
		}

		/// <inheritdoc />
		public bool IsMatch(ITaggedObject obj, ISpatialConditionEvaluationContext context)
		{
			foreach (ISpatialCondition condition in this.conditions)
			{
				if (condition.IsMatch(obj, context) == this.decidingResult)
				{
					return this.decidingResult;
				}
			}

			return !this.decidingResult;
		}

		/// <inheritdoc />
		public void Validate(ISpatialConditionEvaluationContext context, IList<ParsingError> errors)
		{
			foreach (ISpatialCondition condition in this.conditions)
			{
				condition.Validate(context, errors);
			}
		}

		public override string ToString()
		{
			return string.Join(" " + this.operatorText + " ", this.conditions.Select(c => "(" + c + ")"));
		}
	}
}
