/*
 * Validates each command's indentation, then delegates the command's name and value tokens to the
 * inherited ProcessCommand, whose result becomes the processor for the next command.
 */
using Valtenor.Common.Parsing;

namespace Karta.RenderingRules.Parsing
{
    /// <summary>
    /// This class processes simple parsing commands for one rule
    /// (those with indentation level 2).
    /// </summary>
    public class SingleRuleParsingCommandProcessor : SingleRuleStepParsingCommandProcessor
    {
        public SingleRuleParsingCommandProcessor(RenderingRule rule, IRenderingRulesParsingCommandProcessor parentProcessor)
            : base(rule, parentProcessor)
        {
        }

        #region Command processing
        #region IParsingCommandProcessor members

        public override IRenderingRulesParsingCommandProcessor Process(Token nameToken, Token valueToken, int indentation)
        {
            // A command at any indentation other than 2 ends processing here with null instead of
            // a next processor.
            if (!AssertIndentationIsRight(2, indentation, nameToken)) { return null; }
            // The value token is passed through unchanged.
            return ProcessCommand(nameToken, valueToken);
        }
        #endregion
        #endregion
    }
}
