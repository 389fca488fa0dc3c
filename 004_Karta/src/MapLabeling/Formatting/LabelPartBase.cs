using System.Collections.Generic;
using System.Text;
using Valtenor.Common.Parsing;
using Valtenor.OsmLibrary;

namespace Karta.MapLabeling.Formatting
{
	/// <summary>
	/// Common base of the label parts: the (0-based) line and column where the part starts in the
	/// definition text, used to position validation errors.
	/// </summary>
	public abstract class LabelPartBase : ILabelPart
	{
		public int Line { get; set; }

		public int Column { get; set; }

		public abstract void BuildText(StringBuilder textBuilder, ITaggedObject taggedObject, ILabelProcessingContext context);

		public abstract void Validate(ILabelProcessingContext context, IList<ParsingError> errors);
	}
}
