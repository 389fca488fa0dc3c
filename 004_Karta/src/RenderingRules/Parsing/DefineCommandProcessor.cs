/*
 * Handles the property lines nested under a define statement. Each line's name and value are
 * validated against the properties registry and, when valid, parsed into the command's property
 * set.
 */
using System.Diagnostics.CodeAnalysis;
using Valtenor.Common.Parsing;
using Valtenor.OsmLibrary.Features;
using Valtenor.OsmLibrary.Specifications.SpatialFunctions;

namespace Karta.RenderingRules.Parsing
{
    public class DefineCommandProcessor :
        PropertiesHandlingCommandProcessorBase
    {
        private readonly DefinePropertiesCommand command;

        public DefineCommandProcessor(DefinePropertiesCommand command,
                                      IRenderingRulesParsingCommandProcessor parentProcessor)
            : base(parentProcessor)
        {
            this.command = command;
        }

        public override IRenderingRulesParsingCommandProcessor Process(Token nameToken, Token valueToken,
                                                                       int indentation)
        {
            // When no value is given, null is returned instead of this processor.
            if (!AssertValueIsSpecified(nameToken, valueToken, "Property '{0}' value is missing", nameToken.Value))
            {
                return null;
            }
            // Trimmed before validation, so the same trimmed text is both checked and stored.
            valueToken.TrimStringValue();
            string propertyName = (string)nameToken.Value;
            string propertyValue = (string)valueToken.Value;
            // usedLocally is true here; an invalid value is skipped, but the processor is still
            // returned so the following lines are read.
            if (ValidatePropertyValue(propertyName, propertyValue, nameToken, valueToken, true))
            {
                // The ParsingContext starts at the value's text position so parse problems point
                // into the value.
                command.Properties.ParseAndAddProperty(propertyName, propertyValue,
                                                       new ParsingContext(valueToken.TextPosition));
            }
            return this;
        }
    }
}
