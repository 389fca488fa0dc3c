/*
 * Handles the indented lines under a top-level 'properties' block, where each line must be 'name:
 * value'. A line at the wrong indentation or with no value records an error and ends parsing.
 * Otherwise the value is trimmed and checked by ValidatePropertyValue, and only then parsed into
 * the ruleset's property collection.
 */
using System.Diagnostics.CodeAnalysis;
using Valtenor.Common.Parsing;

namespace Karta.RenderingRules.Parsing {
    public class PropertiesParsingCommandProcessor : PropertiesHandlingCommandProcessorBase {
        public PropertiesParsingCommandProcessor(IRenderingRulesParsingCommandProcessor parentProcessor)
                : base(parentProcessor) {
        }

        #region PropertiesHandlingCommandProcessorBase members

        public override IRenderingRulesParsingCommandProcessor Process(Token nameToken,
                                                                       Token valueToken, int indentation) {
            if (!AssertIndentationIsRight(1, indentation, nameToken))
                return null;

            if (!AssertValueIsSpecified(nameToken, valueToken, "Property '{0}' value is missing", nameToken.Value))
                return null;

            // The scanner already trims, but trimming again keeps surrounding spaces out of
            // validation and out of the stored value.
            valueToken.TrimStringValue();
            var propertyName = (string) nameToken.Value;
            var propertyValue = (string) valueToken.Value;

            // When validation fails nothing is added, but the processor still returns itself so
            // that later property lines are still read. The new ParsingContext carries the value
            // token's text position, so errors raised while parsing the value point at the value
            // in the rules text.
            if (ValidatePropertyValue(propertyName, propertyValue, nameToken, valueToken, false))
                ParsingContext.ParsingResult.ParsedObject.Properties.ParseAndAddProperty(propertyName,
                                                                                         propertyValue,
                                                                                         new ParsingContext(
                                                                                                 valueToken.
                                                                                                         TextPosition));
            // Returning itself keeps this processor current, so the next line at indentation 1 is
            // handled here again.
            return this;
        }

        #endregion
    }
}
