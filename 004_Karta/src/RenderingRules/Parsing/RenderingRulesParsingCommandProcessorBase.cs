/*
 * Shared base for the processors that make up the rules parser's state machine. Each processor
 * handles the lines at one nesting level and returns the processor that should handle the next
 * line. Processors are linked to their parent, and ParsingContext is looked up through that chain
 * until it reaches the root processor, which overrides it. The protected helpers report errors
 * into the shared ParsingResult. Most of them also set IsFinished, which stops the parser's token
 * loop.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Valtenor.Common.Parsing;
using Valtenor.OsmLibrary.Features;

namespace Karta.RenderingRules.Parsing {
    public abstract class RenderingRulesParsingCommandProcessorBase : IRenderingRulesParsingCommandProcessor {
        #region Constructors and destructors

        protected RenderingRulesParsingCommandProcessorBase(IRenderingRulesParsingCommandProcessor parentProcessor) {
            this.parentProcessor = parentProcessor;
        }

        #endregion

        #region IRenderingRulesParsingCommandProcessor members

        public abstract IRenderingRulesParsingCommandProcessor Process(Token nameToken,
                                                                       Token valueToken,
                                                                       int indentation);

        #endregion

        #region Public properties

        /// <summary>
        /// The state machine walks these links from the current processor up to the root to find
        /// which processor owns a given indentation level. The root's parent is null.
        /// </summary>
        public IRenderingRulesParsingCommandProcessor ParentProcessor {
            get { return parentProcessor; }
            set { parentProcessor = value; }
        }

        #endregion

        #region IRenderingRulesParsingCommandProcessor members

        public virtual IRenderingRulesParsingContext ParsingContext {
            // Delegates to the parent, so every processor in a chain shares the single context
            // held by the root.
            get { return parentProcessor.ParsingContext; }
        }

        #endregion

        private IRenderingRulesParsingCommandProcessor parentProcessor;

        /// <summary>
        /// On a mismatch it records 'Unexpected indentation' at the name token and ends parsing.
        /// For example, a 'rules' child line expects 1, so an actual value of 2 fails.
        /// </summary>
        protected bool AssertIndentationIsRight(int expectedIndentation,
                                                int actualIndentation,
                                                Token nameToken) {
            if (actualIndentation != expectedIndentation) {
                ParsingContext.ParsingResult.AddEvent(ParsingEventSeverity.Error, "Unexpected indentation",
                                                      nameToken);
                ParsingContext.ParsingResult.IsFinished = true;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reports the value as an unexpected token but does not set IsFinished, so parsing goes on
        /// after this error.
        /// </summary>
        protected bool AssertValueIsNotSpecified(Token valueToken) {
            if (valueToken != null) {
                ParsingContext.ParsingResult.AddUnexpectedTokenEvent(valueToken);
                return false;
            }

            return true;
        }

        /// <summary>
        /// errorMessageFormat is filled from args using the invariant culture. A missing value is a
        /// fatal error that sets IsFinished.
        /// </summary>
        protected bool AssertValueIsSpecified(Token nameToken,
                                              Token valueToken,
                                              string errorMessageFormat,
                                              params object[] args) {
            if (valueToken == null) {
                string errorMessage = string.Format(CultureInfo.InvariantCulture, errorMessageFormat, args);
                ParsingContext.ParsingResult.AddEvent(ParsingEventSeverity.Error, errorMessage, nameToken);
                ParsingContext.ParsingResult.IsFinished = true;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Lowercases with the invariant culture so command names match regardless of case; 'Draw',
        /// 'DRAW' and 'draw' all give 'draw'.
        /// </summary>
        protected static string NameLower(Token nameToken) {
            return ((string) nameToken.Value).ToLower(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The value token's text is passed whole to FeatureSelectorParser, with no trimming or
        /// splitting here.
        /// </summary>
        protected static IFeatureSelector ParseFeatureSelector(Token valueToken) {
            return FeatureSelectorParser.ParseFeatureSelector((string) valueToken.Value);
        }

        /// <summary>
        /// Records 'Unrecognized command' at the name token, ends parsing and returns null.
        /// valueToken is accepted only so callers can pass both tokens in one form.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "valueToken")]
        protected IRenderingRulesParsingCommandProcessor ProcessUnknownCommand(Token nameToken,
                                                                               Token valueToken) {
            string errorMessage = string.Format(CultureInfo.InvariantCulture,
                                                "Unrecognized command '{0}'", nameToken.Value);
            ParsingContext.ParsingResult.AddEvent(ParsingEventSeverity.Error, errorMessage, nameToken);
            ParsingContext.ParsingResult.IsFinished = true;

            return null;
        }

        /// <summary>
        /// Copies each error from a sub-parser's context into the shared result, keeping its
        /// severity and its line and column. errorMessageSuffix is appended to each message, for
        /// example " in condition 'x'".
        /// </summary>
        protected void RegisterExternalParsingErrors(ParsingContext parsingContext,
                                                     string errorMessageSuffix) {
            foreach (ParsingError error in parsingContext.Errors) {
                ParsingContext.ParsingResult.AddEvent(
                        error.Severity,
                        error.ErrorMessage + errorMessageSuffix,
                        new TextPosition(error.Line, error.Col));
                ParsingContext.ParsingResult.IsFinished = false;
            }
        }
    }
}
