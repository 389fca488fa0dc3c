using System.Collections.Generic;
using System.Text;
using Valtenor.Common.Parsing;
using Valtenor.OsmLibrary;

namespace Karta.MapLabeling.Formatting
{
	/// <summary>
	/// A parsed label template: its parts (tag references, literal texts, function calls) whose
	/// texts are joined, in order, into the label of a feature.
	/// </summary>
	public class LabelDefinition
	{
		/// <summary>
		/// A definition that labels features with the value of one tag (for example "name").
		/// </summary>
		public static LabelDefinition AsTagReference(string tag)
		{
			var definition = new LabelDefinition();
			definition.Parts.Add(new TagReference(tag));
			return definition;
		}

		public IList<ILabelPart> Parts
		{
			get { return parts; }
		}

		/// <summary>
		/// The text the definition was parsed from (null for definitions built in code).
		/// </summary>
		public string OriginalDefinitionText
		{
			get { return originalDefinitionText; }
			set { originalDefinitionText = value; }
		}

		/// <summary>
		/// Builds the label text for the tagged object; a part with nothing to add (such as a
		/// missing tag) adds nothing.
		/// </summary>
		public string GenerateText(ITaggedObject taggedObject, ILabelProcessingContext context)
		{
			var textBuilder = new StringBuilder();
			foreach (ILabelPart part in parts)
				part.BuildText(textBuilder, taggedObject, context);
			return textBuilder.ToString();
		}

		/// <summary>
		/// Adds the problems of all parts (unknown functions, wrong arguments) to the errors.
		/// </summary>
		public void Validate(ILabelProcessingContext context, IList<ParsingError> errors)
		{
			foreach (ILabelPart part in parts)
				part.Validate(context, errors);
		}

		/// <summary>
		/// The original text when there is one, else the parts written in the template syntax, so
		/// the result parses back into the same definition.
		/// </summary>
		public override string ToString()
		{
			if (originalDefinitionText != null)
				return originalDefinitionText;

			var text = new StringBuilder();
			foreach (ILabelPart part in parts)
			{
				if (text.Length > 0)
					text.Append(' ');
				text.Append(part);
			}
			return text.ToString();
		}

		#region Private fields

		private readonly List<ILabelPart> parts = new List<ILabelPart>();
		private string originalDefinitionText;

		#endregion
	}
}
