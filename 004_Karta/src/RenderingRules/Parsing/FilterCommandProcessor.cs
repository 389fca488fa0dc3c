/*
 * Attaches parsed commands to one branch of a FilterCommand. The branch is chosen once at
 * construction, and commands parsed beneath it join that branch in reading order. The first
 * becomes the branch head and each later one follows the previous.
 */
using Valtenor.OsmLibrary.Specifications;

namespace Karta.RenderingRules.Parsing
{
    public class FilterCommandProcessor : SingleRuleStepParsingCommandProcessor
    {
        private readonly FilterCommand filterCommand;
        private readonly bool positiveFlow;

        public FilterCommandProcessor(FilterCommand command, IRenderingRulesParsingCommandProcessor parentProcessor,
                                      bool positiveFlow)
            : base(command, parentProcessor)
        {
            filterCommand = command;
            this.positiveFlow = positiveFlow;
        }

        public FilterCommand FilterCommand
        {
            get { return filterCommand; }
        }

        protected override void AssignCommand(IRenderingRuleCommand command)
        {
            // Every child points back to the filter, whichever branch receives it.
            command.ParentCommand = filterCommand;
            if (positiveFlow)
            {
                if (filterCommand.PositiveFlowCommand == null)
                {
                    filterCommand.PositiveFlowCommand = command;
                }
                else
                {
                    // Links without walking the chain, so PreviousCommand must be the last command
                    // attached to this branch.
                    PreviousCommand.NextCommand = command;
                }
            }
            else
            {
                if (filterCommand.NegativeFlowCommand == null)
                {
                    filterCommand.NegativeFlowCommand = command;
                }
                else
                {
                    PreviousCommand.NextCommand = command;
                }
            }
            // Kept so the next command parsed at this level is linked after this one.
            PreviousCommand = command;
        }
    }
}
