/*
 * Drives the parse of a rendering-rules text into an IRenderingRuleset. TextParserBase calls
 * BeforeParse, then ParseTokens, then AfterParse. BeforeParse creates a fresh ruleset and resets
 * the state machine. ParseTokens walks the scanner's tokens and counts leading tab tokens to get
 * each line's indentation. It then hands every name token, with the value token that follows it if
 * there is one, to RenderingRulesParsingStateMachine. Initialize must be called with a base
 * directory before any parse.
 */
using System.Collections.Generic;
using Valtenor.Common.Parsing;

namespace Karta.RenderingRules.Parsing {
    public class RenderingRulesParser : TextParserBase<IRenderingRuleset, RenderingRulesTextScanner> {
        #region Constructors and destructors

        public RenderingRulesParser(RenderingRulesParsingStateMachine parsingStateMachine,
                                    IRenderingPropertiesRegistry propertiesRegistry) {
            this.parsingStateMachine = parsingStateMachine;
            this.propertiesRegistry = propertiesRegistry;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Must be called before parsing, because BeforeParse throws when the base directory is
        /// still null.
        /// </summary>
        public void Initialize(string rulesBaseDirectory) {
            this.rulesBaseDirectory = rulesBaseDirectory;
        }

        #endregion

        #region TextParserBase<IRenderingRuleset,RenderingRulesTextScanner> members

        /// <summary>
        /// Runs at the start of every parse, so each parse gets a new ruleset and the state machine
        /// starts again from a new root processor.
        /// </summary>
        protected override void BeforeParse(ParsingResult<IRenderingRuleset> result) {
            if (rulesBaseDirectory == null)
                throw new System.InvalidOperationException("Rendering rules base directory was not set.");

            result.ParsedObject = new RenderingRuleset(propertiesRegistry);
            result.ParsedObject.BaseDirectory = rulesBaseDirectory;
            parsingStateMachine.Initialize(result);
        }

        protected override void AfterParse(ParsingResult<IRenderingRuleset> result) {
            base.AfterParse(result);
            // The full source text is kept on the ruleset alongside the parsed structure.
            result.ParsedObject.OriginalRulesText = result.ParsedText;
        }

        /// <summary>
        /// The loop stops when the tokens run out, or when any processor sets IsFinished after
        /// reporting an error.
        /// </summary>
        protected override void ParseTokens(IEnumerator<Token> tokens, ParsingResult<IRenderingRuleset> result) {
            // Each line's indentation is the number of TokenIndent (tab) tokens seen since the
            // last newline. For example, two tabs before 'draw: line' give an indentation of 2.
            indentation = 0;

            // False means ParseName has already advanced the enumerator, so the current token must
            // be examined before moving on.
            bool parsedLastToken = true;

            while (!result.IsFinished) {
                if (parsedLastToken) {
                    if (!tokens.MoveNext())
                        break;
                }
                parsedLastToken = true;

                switch (tokens.Current.Kind) {
                    case RenderingRulesTextScanner.TokenIndent:
                        ++indentation;
                        break;

                    case RenderingRulesTextScanner.TokenNewLine:
                        indentation = 0;
                        break;

                    case RenderingRulesTextScanner.TokenName:
                        ParseName(tokens);
                        // ParseName has read one token past the name. That token is either the
                        // value, which has no case in the switch and is skipped, or the next
                        // structural token, which the switch must still see.
                        parsedLastToken = false;
                        if (!hasCurrentToken)
                            return;
                        break;

                    case RenderingRulesTextScanner.TokenComment:
                        break;
                }
            }
        }

        #endregion

        /// <summary>
        /// Reads the token after the name. If that token is a TokenValue, it becomes the value;
        /// otherwise the name is passed on with a null value.
        /// </summary>
        private void ParseName(IEnumerator<Token> tokens) {
            Token nameToken = tokens.Current;
            Token valueToken = null;
            // Recorded so ParseTokens can stop when the name was the last token in the stream.
            hasCurrentToken = tokens.MoveNext();
            if (hasCurrentToken && tokens.Current.Kind == RenderingRulesTextScanner.TokenValue)
                valueToken = tokens.Current;
            parsingStateMachine.Process(nameToken, valueToken, indentation);
        }

        #region Instance fields

        private RenderingRulesParsingStateMachine parsingStateMachine;
        private readonly IRenderingPropertiesRegistry propertiesRegistry;
        /// <summary>
        /// Reset on each newline and incremented on each tab token.
        /// </summary>
        private int indentation;
        private bool hasCurrentToken;
        private string rulesBaseDirectory;

        #endregion
    }
}
