/*
 * Attaches parsed commands to one branch of a DecisionCommand. The branch is fixed at
 * construction, and each command parsed beneath it is added to that branch in reading order. The
 * first command becomes the branch head and each later one is linked after the previous.
 */
using System.Diagnostics.CodeAnalysis;
using Valtenor.Common.Parsing;

namespace Karta.RenderingRules.Parsing
{
    public class DecisionCommandProcessor : SingleRuleStepParsingCommandProcessor
    {
        private readonly DecisionCommand decisionCommand;
        private readonly bool positiveFlow;

        public DecisionCommandProcessor(DecisionCommand command, IRenderingRulesParsingCommandProcessor parentProcessor,
                                        bool positiveFlow)
            : base(command, parentProcessor)
        {
            decisionCommand = command;
            this.positiveFlow = positiveFlow;
        }

        public DecisionCommand DecisionCommand
        {
            get { return decisionCommand; }
        }

        protected override void AssignCommand(IRenderingRuleCommand command)
        {
            // Every child points back to the decision, whichever branch it lands in.
            command.ParentCommand = decisionCommand;
            if (positiveFlow)
            {
                if (decisionCommand.PositiveFlowCommand == null)
                {
                    decisionCommand.PositiveFlowCommand = command;
                }
                else
                {
                    // No walk of the chain here: PreviousCommand must hold the last command
                    // attached to this branch.
                    PreviousCommand.NextCommand = command;
                }
            }
            else
            {
                if (decisionCommand.NegativeFlowCommand == null)
                {
                    decisionCommand.NegativeFlowCommand = command;
                }
                else
                {
                    PreviousCommand.NextCommand = command;
                }
            }
            // Remembered so the next command parsed at this level is linked after this one.
            PreviousCommand = command;
        }
    }
}
