using System.Collections.Generic;
using System.Text;
using Valtenor.Common.Parsing;
using Valtenor.OsmLibrary;

namespace Karta.MapLabeling.Formatting
{
	/// <summary>
	/// A label part that adds a fixed text. Written in double or single quotes, with '\' escaping
	/// a quote, a backslash or 'n' (new line).
	/// </summary>
	public class LiteralText : LabelPartBase
	{
		public LiteralText(string text)
		{
			this.text = text;
		}

		public override void BuildText(StringBuilder textBuilder, ITaggedObject taggedObject, ILabelProcessingContext context)
		{
			textBuilder.Append(text);
		}

		public override void Validate(ILabelProcessingContext context, IList<ParsingError> errors)
		{
			// A fixed text is always valid.
		}

		public override string ToString()
		{
			var quoted = new StringBuilder("\"");
			foreach (char c in text)
			{
				if (c == '"' || c == '\\')
					quoted.Append('\\').Append(c);
				else if (c == '\n')
					quoted.Append("\\n");
				else
					quoted.Append(c);
			}
			return quoted.Append('"').ToString();
		}

		#region Private fields

		private readonly string text;

		#endregion
	}
}
