/*
 * Base for processors that handle property lines. It gives them one validation step that reports
 * problems into the main parsing result instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Valtenor.Common.Parsing;

namespace Karta.RenderingRules.Parsing
{
    public abstract class PropertiesHandlingCommandProcessorBase :
        RenderingRulesParsingCommandProcessorBase
    {
        protected PropertiesHandlingCommandProcessorBase(IRenderingRulesParsingCommandProcessor parentProcessor)
            : base(parentProcessor)
        {
        }

        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "nameToken")]
        protected bool ValidatePropertyValue(string propertyName, string propertyValue,
                                             Token nameToken, Token valueToken, bool usedLocally)
        {
            // A separate context collects this property's problems; it is positioned at the value
            // when a value token exists.
            ParsingContext parsingContext;
            if (valueToken != null)
            {
                parsingContext = new ParsingContext(valueToken.TextPosition);
            }
            else
            {
                parsingContext = new ParsingContext();
            }
            bool isValid = false;
            try
            {
                // Only a call that returns without throwing makes the value valid; exceptions
                // other than the three caught below reach the caller.
                ParsingContext.ValidateProperty(propertyName, propertyValue, parsingContext, usedLocally);
                isValid = true;
            }
            catch (ParsingException)
            {
                // errors will be processed later
            }
            catch (FormatException fex)
            {
                // A format problem becomes an error, while a missing key below becomes only a
                // warning, yet the method still returns false for it.
                parsingContext.AddError(new ParsingError(fex.Message), true);
            }
            catch (KeyNotFoundException kex)
            {
                parsingContext.AddError(new ParsingError(kex.Message).MarkAsWarning(), true);
            }
            string suffix = string.Format(CultureInfo.InvariantCulture,
                                          " in property '{0}' : '{1}'", propertyName, propertyValue);
            // Runs on success too, so any issues validation recorded without throwing still reach
            // the result, tagged with the property name and value.
            RegisterExternalParsingErrors(parsingContext, suffix);

            return isValid;
        }
    }
}
