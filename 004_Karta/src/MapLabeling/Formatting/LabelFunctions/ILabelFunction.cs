/*
 * Contract for a label function, extending IFunction: Execute turns arguments, a tagged object and
 * the labeling context into a string, and ValidateArguments adds argument problems to an error
 * list.
 */
using System.Collections.Generic;
using Valtenor.Common.Parsing;
using Valtenor.OsmLibrary;
using Valtenor.OsmLibrary.Functions;

namespace Karta.MapLabeling.Formatting.LabelFunctions
{
    public interface ILabelFunction : IFunction
    {
        string Execute(IList<FunctionArgument> args, ITaggedObject taggedObject, ILabelProcessingContext context);

        void ValidateArguments(IList<FunctionArgument> args, ILabelProcessingContext context,
            IList<ParsingError> errors);
    }
}
