namespace Valtenor.OsmLibrary.Specifications
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Valtenor.Common.Parsing;

    /// <summary>
    /// Satisfied when any of the conditions are ("a OR b"). Evaluation stops at the first condition that
    /// decides the result.
    /// </summary>
    public class OrCondition : ISpatialCondition
    {
        private readonly List<ISpatialCondition> conditions;

        /// <summary>
        /// Initializes a new instance of the <see cref="OrCondition"/> class.
        /// </summary>
        /// <param name="conditions">The conditions, at least one.</param>
        public OrCondition(IEnumerable<ISpatialCondition> conditions)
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
                if (condition.IsMatch(obj, context) == true)
                {
                    return true;
                }
            }

            return !true;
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
            return string.Join(" OR ", this.conditions.Select(c => "(" + c + ")"));
        }
    }
}
