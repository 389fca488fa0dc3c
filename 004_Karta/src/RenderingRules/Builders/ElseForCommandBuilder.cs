/*
 * Builds the else-for branch of a filter chain. It wraps a spatial condition in a new
 * FilterCommand and collects nested commands into that command's positive branch. Once ElseFor
 * switches it, later commands go to the negative branch instead. On End it hands its command to
 * the parent builder. Each further ElseFor nests a new builder under this one, so one End from the
 * innermost builder closes every level of the chain.
 */
using Valtenor.OsmLibrary.Specifications;

namespace Karta.RenderingRules.Builders
{
    public class ElseForCommandBuilder :
        RenderingRuleCommandBuilderBase<FilterCommand>
    {
        /// <summary>
        /// Starts false and is set only by ElseFor, never reset; after that, every added command
        /// goes to the negative branch.
        /// </summary>
        private bool negativeFlow;

        public ElseForCommandBuilder(IRenderingRuleCommandBuilder parentBuilder, ISpatialCondition filter)
            : base(parentBuilder)
        {
            Command = new FilterCommand(filter);
        }

        public override IRenderingRuleCommandBuilder End
        {
            get
            {
                // Adding to the parent and then calling the parent's End makes the close climb the
                // whole chain: for a For followed by this else-for, it ends at the builder above
                // the For.
                ParentBuilder.AddCommand(Command);
                return ParentBuilder.End;
            }
        }

        public override void AddCommand(IRenderingRuleCommand command)
        {
            // Children point back to this filter command whichever branch they land in.
            command.ParentCommand = BuiltCommand;

            if (!negativeFlow)
            {
                if (Command.PositiveFlowCommand == null)
                {
                    Command.PositiveFlowCommand = command;
                }
                else
                {
                    // Appends at the tail by walking NextCommand links, so commands keep the order
                    // they were added; each command in the branch must derive from
                    // RenderingRuleCommandBase for the casts.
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

        public override ElseForCommandBuilder ElseFor(ISpatialCondition condition)
        {
            // The nested else-for becomes this filter's negative branch when its End hands its
            // command back here.
            negativeFlow = true;
            return new ElseForCommandBuilder(this, condition);
        }
    }
}
