/*
 * Contract for one label piece, which appends its text for a tagged object to a shared builder and
 * adds validation problems to an error list.
 */
using System.Collections.Generic;
using System.Text;
using Valtenor.Common.Parsing;
using Valtenor.OsmLibrary;

namespace Karta.MapLabeling.Formatting
{
    public interface ILabelPart
    {
        void BuildText(StringBuilder textBuilder, ITaggedObject taggedObject, ILabelProcessingContext context);

        void Validate(ILabelProcessingContext context, IList<ParsingError> errors);
    }
}
