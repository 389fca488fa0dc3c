/*
 * Builds a For block over a spatial condition as a FilterCommand. Nested commands go to its
 * positive branch until Else or ElseFor turns later additions to the negative branch. End is the
 * inherited one: it adds the filter command to the parent builder and returns that parent.
 */
using Valtenor.OsmLibrary.Specifications;

namespace Karta.RenderingRules.Builders
{
    public class ForCommandBuilder :
        RenderingRuleCommandBuilderBase<FilterCommand>
    {
        /// <summary>
        /// False until Else or ElseFor sets it; there is no way back to the positive branch.
        /// </summary>
        private bool negativeFlow;

        public ForCommandBuilder(IRenderingRuleCommandBuilder parentBuilder, ISpatialCondition filter)
            : base(parentBuilder)
        {
            Command = new FilterCommand(filter);
        }

        public override IRenderingRuleCommandBuilder Else
        {
            get
            {
                // Returns this same builder, so commands added after Else land in the negative
                // branch of the same filter.
                negativeFlow = true;
                return this;
            }
        }

        public override void AddCommand(IRenderingRuleCommand command)
        {
            // Children point to this filter command as their parent; the branch chosen depends on
            // the flag at the time of the call.
            command.ParentCommand = BuiltCommand;

            if (!negativeFlow)
            {
                if (Command.PositiveFlowCommand == null)
                {
                    Command.PositiveFlowCommand = command;
                }
                else
                {
                    // Walks to the tail of the branch and appends there, keeping insertion order;
                    // each command must be a RenderingRuleCommandBase for the casts.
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
            // The new else-for builder becomes this filter's negative branch once its End hands
            // its command back here.
            negativeFlow = true;
            return new ElseForCommandBuilder(this, condition);
        }
    }
}
