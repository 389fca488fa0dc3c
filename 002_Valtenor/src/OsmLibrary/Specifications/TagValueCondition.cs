using System;
using System.Collections.Generic;
using System.Globalization;
using Valtenor.Common.Parsing;

namespace Valtenor.OsmLibrary.Specifications
{
	/// <summary>
	/// "key=value" (the tag exists and its value matches) or "key!=value" (the opposite). The value
	/// may use the '*' and '?' wildcards, so "name=*" matches any tagged name.
	/// </summary>
	public class TagValueCondition : ISpatialCondition
	{
		private readonly string key;
		private readonly string value;
		private readonly bool negated;

		/// <summary>
		/// Initializes a new instance of the <see cref="TagValueCondition"/> class.
		/// </summary>
		/// <param name="key">The tag key.</param>
		/// <param name="value">The value pattern.</param>
		/// <param name="negated">If <c>true</c>, the condition is "key!=value".</param>
		public TagValueCondition(string key, string value, bool negated)
		{
			if (key == null)
			{
				throw new ArgumentNullException("key");
			}

			if (value == null)
			{
				throw new ArgumentNullException("value");
			}

			this.key = key;
			this.value = value;
			this.negated = negated;
		}

		/// <summary>
		/// Gets the tag key.
		/// </summary>
		public string Key
		{
			get { return this.key; }
		}

		/// <summary>
		/// Gets the value pattern.
		/// </summary>
		public string Value
		{
			get { return this.value; }
		}

		/// <summary>
		/// Gets a value indicating whether the condition is "key!=value".
		/// </summary>
		public bool IsNegated
		{
			get { return this.negated; }
		}

		/// <inheritdoc />
		public bool IsMatch(ITaggedObject obj, ISpatialConditionEvaluationContext context)
		{
			bool matches = ConditionValueComparison.MatchesPattern(obj.GetTagValue(this.key), this.value);
			return matches != this.negated;
		}

		/// <inheritdoc />
		public void Validate(ISpatialConditionEvaluationContext context, IList<ParsingError> errors)
		{
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "TagValueCondition ({0}{1}'{2}')", this.key, this.negated ? "!=" : "=", this.value);
		}
	}
}
