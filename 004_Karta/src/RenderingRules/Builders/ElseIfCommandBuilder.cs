/*
 * Builds the else-if branch of a decision. It parses a feature selector into a new DecisionCommand
 * and places nested commands on its positive branch. Once ElseIf switches it, later commands go to
 * the negative branch. On End it passes its command up to the parent. It may only sit below an If
 * or another else-if builder, and each ElseIf nests one level deeper, so a single End from the
 * innermost level closes them all.
 */
using System;
using Valtenor.OsmLibrary.Features;

namespace Karta.RenderingRules.Builders
{
    public class ElseIfCommandBuilder :
        RenderingRuleCommandBuilderBase<DecisionCommand>
    {
        private bool negativeFlow;

        public ElseIfCommandBuilder(IRenderingRuleCommandBuilder parentBuilder,
                                    string selector)
            : base(parentBuilder)
        {
            // Any other parent is rejected with InvalidOperationException, so an else-if cannot
            // start directly under a rule root or a For.
            if (!(parentBuilder is IfCommandBuilder) &&
                !(parentBuilder is ElseIfCommandBuilder))
            {
                throw new InvalidOperationException();
            }
            Command = new DecisionCommand();
            Command.Selector = FeatureSelectorParser.ParseFeatureSelector(selector);
        }

        public override IRenderingRuleCommandBuilder End
        {
            get
            {
                // Handing the command to the parent and then calling the parent's End closes the
                // If together with its whole else-if chain in one step.
                ParentBuilder.AddCommand(Command);
                return ParentBuilder.End;
            }
        }

        public override void AddCommand(IRenderingRuleCommand command)
        {
            // Every child points back to this decision, whichever branch it is attached to.
            command.ParentCommand = BuiltCommand;

            if (!negativeFlow)
            {
                if (Command.PositiveFlowCommand == null)
                {
                    Command.PositiveFlowCommand = command;
                }
                else
                {
                    // Walks to the last command of the branch and links the new one after it,
                    // preserving insertion order; the casts require RenderingRuleCommandBase
                    // instances.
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
            // Once set, the flag stays true: the nested else-if becomes this decision's negative
            // branch when its End runs.
            negativeFlow = true;
            return new ElseIfCommandBuilder(this, selector);
        }
    }
}
