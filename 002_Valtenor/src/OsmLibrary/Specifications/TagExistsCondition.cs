using System;
using System.Collections.Generic;
using System.Globalization;
using Valtenor.Common.Parsing;

namespace Valtenor.OsmLibrary.Specifications
{
	/// <summary>
	/// Predicate that is satisfiied only if specified object has a tag with specified key. 
	/// </summary>
	public class TagExistsCondition : ISpatialCondition
	{
		#region Fields
		private readonly string key;
		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="TagExistsCondition" /> class.
		/// </summary>
		/// <param name="key">Tag key.</param>
		public TagExistsCondition(string key)
		{
			this.key = key;
		}
		#endregion

		#region Properties
		public string Key
		{
			get { return key; }
		}
		#endregion

		#region ISpatialCondition members
		public bool IsMatch(ITaggedObject obj, ISpatialConditionEvaluationContext context)
		{
			// Only the key is tested; the tag's value plays no part. obj must not be null.
			return obj.HasTag(key);
		}

		public void Validate(ISpatialConditionEvaluationContext context, IList<ParsingError> errors)
		{
		}
		#endregion

		#region Other public member
		public override string ToString()
		{
			// Invariant culture keeps this text the same on every locale; key "name" gives
			// TagExistsCondition (key='name').
			return string.Format(CultureInfo.InvariantCulture, "TagExistsCondition (key='{0}')", key);
		}
		#endregion
	}
}
