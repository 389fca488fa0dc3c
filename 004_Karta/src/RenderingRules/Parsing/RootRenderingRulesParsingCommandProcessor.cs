/*
 * The top-level processor of the rules state machine and the owner of the parsing context that all
 * other processors reach through their parent links. It accepts commands only at indentation 0.
 * 'import-script' is handled at once with its value. The value-less blocks 'features',
 * 'properties' and 'rules' each return the processor for their nested lines. Any other name is an
 * error that ends parsing.
 */
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Valtenor.Common.Parsing;

namespace Karta.RenderingRules.Parsing {
    public class RootRenderingRulesParsingCommandProcessor : RenderingRulesParsingCommandProcessorBase {
        public RootRenderingRulesParsingCommandProcessor(IRenderingRulesParsingContext parsingContext)
                : base(null) {
            this.parsingContext = parsingContext;
        }

        #region IRenderingRulesParsingCommandProcessor members

        /// <summary>
        /// Overrides the base lookup, which would otherwise ask a parent; the root has no parent.
        /// </summary>
        public override IRenderingRulesParsingContext ParsingContext {
            get { return parsingContext; }
        }

        #endregion

        public override IRenderingRulesParsingCommandProcessor Process(
                Token nameToken,
                Token valueToken,
                int indentation) {
            if (!AssertIndentationIsRight(0, indentation, nameToken))
                return null;

            string name = NameLower(nameToken);
            // import-script is checked before the no-value rule because, unlike the block
            // commands, it takes a value, which ProcessImmediate uses right away.
            if (name == "import-script") {
                var command = new ImportScriptParsingCommandProcessor(this);
                command.ProcessImmediate(nameToken, valueToken);
                return command;
            }

            // The block headers take no value, so for example 'rules: x' is reported as an
            // unexpected token. IsFinished is not set here.
            if (valueToken != null) {
                ParsingContext.ParsingResult.AddUnexpectedTokenEvent(valueToken);
                return null;
            }

            switch (NameLower(nameToken)) {
                case "features":
                    return new FeaturesParsingCommandProcessor(this);
                case "properties":
                    return new PropertiesParsingCommandProcessor(this);
                case "rules":
                    return new RulesParsingCommandProcessor(this);
                // Note the wording 'Unknown command' here, unlike the base helper's 'Unrecognized
                // command'.
                default:
                    string errorMessage = string.Format(CultureInfo.InvariantCulture,
                                                        "Unknown command '{0}'", nameToken.Value);
                    ParsingContext.ParsingResult.AddEvent(ParsingEventSeverity.Error, errorMessage, nameToken);
                    ParsingContext.ParsingResult.IsFinished = true;
                    return null;
            }
        }

        private readonly IRenderingRulesParsingContext parsingContext;
    }
}
