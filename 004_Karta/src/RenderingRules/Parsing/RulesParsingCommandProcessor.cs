/*
 * Handles the lines directly under 'rules'. Each one must be at indentation 1 and named 'target'
 * with a feature selector as its value. The target line creates a RenderingRule and adds it to the
 * ruleset. The rule's nested step lines are then passed to a SingleRuleParsingCommandProcessor.
 */
using Valtenor.Common.Parsing;
using Valtenor.OsmLibrary.Features;

namespace Karta.RenderingRules.Parsing {
    public class RulesParsingCommandProcessor : RenderingRulesParsingCommandProcessorBase {
        #region Constructors and destructors

        public RulesParsingCommandProcessor(IRenderingRulesParsingCommandProcessor parentProcessor)
                : base(parentProcessor) {
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Name matching is case-insensitive via NameLower; any name other than 'target' ends
        /// parsing as an unrecognized command.
        /// </summary>
        public override IRenderingRulesParsingCommandProcessor Process(Token nameToken,
                                                                       Token valueToken,
                                                                       int indentation) {
            if (!AssertIndentationIsRight(1, indentation, nameToken))
                return null;

            string name = NameLower(nameToken);
            if (name == "target")
                return ProcessTargetClause(nameToken, valueToken);

            return ProcessUnknownCommand(nameToken, valueToken);
        }

        #endregion

        private IRenderingRulesParsingCommandProcessor ProcessTargetClause(Token nameToken,
                                                                           Token valueToken) {
            if (!AssertValueIsSpecified(nameToken, valueToken, "The feature selector is missing"))
                return null;

            var rule = new RenderingRule();
            rule.FeatureSelector = ParseFeatureSelector(valueToken);
            // The rule is added to the ruleset before its steps are parsed. The step processors
            // fill in the same rule object afterwards.
            ParsingContext.ParsingResult.ParsedObject.AddRule(rule);

            return new SingleRuleParsingCommandProcessor(rule, this);
        }
    }
}
