using System;
using System.Collections.Generic;
using System.Globalization;
using Valtenor.Common.Parsing;

namespace Valtenor.OsmLibrary.Specifications
{
	/// <summary>
	/// A condition applied to elements of a target kind ("node", "way", "area", "relation",
	/// "gpstrack"...), optionally followed by a child specification applied to the elements the
	/// first one selected (for example "relation[type=route] way[highway]").
	/// </summary>
	public class Specification : ISpatialSpecification
	{
		private readonly ISpatialCondition condition;

		/// <summary>
		/// Initializes a new instance of the <see cref="Specification"/> class without a target.
		/// </summary>
		/// <param name="condition">The condition.</param>
		public Specification(ISpatialCondition condition)
			: this(condition, null)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Specification"/> class.
		/// </summary>
		/// <param name="condition">The condition.</param>
		/// <param name="target">The target, or <c>null</c> if not specified.</param>
		public Specification(ISpatialCondition condition, string target)
		{
			if (condition == null)
			{
				throw new ArgumentNullException("condition");
			}

			this.condition = condition;
			this.Target = target;
		}

		/// <summary>
		/// Gets the condition.
		/// </summary>
		public ISpatialCondition Condition
		{
			get { return this.condition; }
		}

		/// <summary>
		/// Gets or sets the target (lower case), or <c>null</c> if not specified.
		/// </summary>
		public string Target { get; set; }

		/// <summary>
		/// Gets a value indicating whether a target was given.
		/// </summary>
		public bool IsTargetSpecified
		{
			get { return this.Target != null; }
		}

		/// <summary>
		/// Gets or sets the child specification, or <c>null</c>.
		/// </summary>
		public ISpatialSpecification ChildSpecification { get; set; }

		/// <inheritdoc />
		public void Validate(ISpatialConditionEvaluationContext context, IList<ParsingError> errors)
		{
			this.condition.Validate(context, errors);
			if (this.ChildSpecification != null)
			{
				this.ChildSpecification.Validate(context, errors);
			}
		}

		public override string ToString()
		{
			string text = string.Format(CultureInfo.InvariantCulture, "{0}[{1}]", this.Target, this.condition);
			if (this.ChildSpecification != null)
			{
				text += " " + this.ChildSpecification;
			}

			return text;
		}
	}
}
