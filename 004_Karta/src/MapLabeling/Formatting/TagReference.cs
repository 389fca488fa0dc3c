using System.Collections.Generic;
using System.Text;
using Valtenor.Common.Parsing;
using Valtenor.OsmLibrary;

namespace Karta.MapLabeling.Formatting
{
	/// <summary>
	/// A label part that adds the value of a tag of the labelled object (nothing when the object
	/// does not have the tag). Written as the bare tag name, such as <c>name</c> or <c>name:en</c>.
	/// </summary>
	public class TagReference : LabelPartBase
	{
		public TagReference(string tagName)
		{
			this.tagName = tagName;
		}

		public string TagName
		{
			get { return tagName; }
		}

		public override void BuildText(StringBuilder textBuilder, ITaggedObject taggedObject, ILabelProcessingContext context)
		{
			if (taggedObject.HasTag(tagName))
				textBuilder.Append(taggedObject.GetTagValue(tagName));
		}

		public override void Validate(ILabelProcessingContext context, IList<ParsingError> errors)
		{
			// Any tag may be referenced; whether an object has it is only known when labelling.
		}

		public override string ToString()
		{
			return tagName;
		}

		#region Private fields

		private readonly string tagName;

		#endregion
	}
}
