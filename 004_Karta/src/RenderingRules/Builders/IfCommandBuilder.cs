/*
 * Builds an If block: the selector is parsed into a DecisionCommand. Nested commands go to its
 * positive branch until Else or ElseIf turns later additions to the negative branch. End is the
 * inherited one: it adds the decision to the parent builder and returns that parent.
 */
using Valtenor.OsmLibrary.Features;

namespace Karta.RenderingRules.Builders
{
    public class IfCommandBuilder :
        RenderingRuleCommandBuilderBase<DecisionCommand>
    {
        /// <summary>
        /// False until Else or ElseIf sets it; there is no way back to the positive branch.
        /// </summary>
        private bool negativeFlow;

        public IfCommandBuilder(IRenderingRuleCommandBuilder parentBuilder,
                                string selector)
            : base(parentBuilder)
        {
            Command = new DecisionCommand();
            Command.Selector = FeatureSelectorParser.ParseFeatureSelector(selector);
        }

        public override IRenderingRuleCommandBuilder Else
        {
            get
            {
                // Returns this same builder, so commands added after Else go to the negative
                // branch of this decision.
                negativeFlow = true;
                return this;
            }
        }

        public override void AddCommand(IRenderingRuleCommand command)
        {
            // Children point to this decision as their parent; the flag at call time picks the
            // branch.
            command.ParentCommand = BuiltCommand;

            if (!negativeFlow)
            {
                if (Command.PositiveFlowCommand == null)
                {
                    Command.PositiveFlowCommand = command;
                }
                else
                {
                    // Walks the NextCommand links to the tail and appends, so branch order matches
                    // call order.
                    RenderingRuleCommandBase nextCommand = (RenderingRuleCommandBase)Command.PositiveFlowCommand;
                    while (nextCommand.NextCommand != null)
                    {
                        nextCommand = (RenderingRuleCommandBase)nextCommand.NextCommand;
                    }
                    nextCommand.NextCommand = command;
                }
            }
            else
            {
                if (Command.NegativeFlowCommand == null)
                {
                    Command.NegativeFlowCommand = command;
                }
                else
                {
                    RenderingRuleCommandBase nextCommand = (RenderingRuleCommandBase)Command.NegativeFlowCommand;
                    while (nextCommand.NextCommand != null)
                    {
                        nextCommand = (RenderingRuleCommandBase)nextCommand.NextCommand;
                    }
                    nextCommand.NextCommand = command;
                }
            }
        }

        public override ElseIfCommandBuilder ElseIf(string selector)
        {
            // The else-if builder created here becomes this decision's negative branch when its
            // End runs.
            negativeFlow = true;
            return new ElseIfCommandBuilder(this, selector);
        }
    }
}
