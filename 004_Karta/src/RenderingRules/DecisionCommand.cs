/*
 * Implements a branch in a chain of rendering rule commands. The selector tests the feature
 * currently being processed. Control then passes to the positive or negative branch command, or,
 * when that branch is unset, on to the next command in the chain. Dump and ToString walk the same
 * structure to print a readable tree.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using Valtenor.OsmLibrary.Features;

namespace Karta.RenderingRules
{
    public class DecisionCommand : RenderingRuleCommandBase
    {
        /// <summary>
        /// Must be set before Execute runs, because Execute calls IsMatch on it without a null
        /// check.
        /// </summary>
        private IFeatureSelector selector;

        /// <summary>
        /// Either branch may be null. A null branch means the decision does nothing for that
        /// outcome except continue with the next command.
        /// </summary>
        private IRenderingRuleCommand positiveFlowCommand;
        private IRenderingRuleCommand negativeFlowCommand;

        public IFeatureSelector Selector
        {
            get { return this.selector; }
            set { this.selector = value; }
        }

        public IRenderingRuleCommand PositiveFlowCommand
        {
            get { return this.positiveFlowCommand; }
            set { this.positiveFlowCommand = value; }
        }

        public IRenderingRuleCommand NegativeFlowCommand
        {
            get { return this.negativeFlowCommand; }
            set { this.negativeFlowCommand = value; }
        }

        [SuppressMessage("Microsoft.Usage", "CA2233:OperationsShouldNotOverflow", MessageId = "depth+1")]
        public override void Dump(int depth, Action<int, string> dumpAction)
        {
            string commandInfo = string.Format(System.Globalization.CultureInfo.InvariantCulture, @"Decision ('{0}')", this.selector);
            dumpAction(depth, commandInfo);

            // The branch labels and the branch commands are both written one level deeper than the
            // decision header, so each nested decision indents further.
            if (this.positiveFlowCommand != null)
            {
                dumpAction(depth + 1, "Positive flow:");
                this.positiveFlowCommand.Dump(depth + 1, dumpAction);
            }

            if (this.negativeFlowCommand != null)
            {
                dumpAction(depth + 1, "Negative flow:");
                this.negativeFlowCommand.Dump(depth + 1, dumpAction);
            }

            // Runs after the branches, so the base output follows them at the decision's own depth
            // rather than the branch depth.
            base.Dump(depth, dumpAction);
        }

        public override void Execute(IRenderingRulesProcessingContext context)
        {
            // Matching uses the feature reference that the caller stored in the context before
            // executing the chain.
            if (this.selector.IsMatch(context.ProcessedFeatureReference))
            {
                // When a branch exists, this command does not call the next command itself.
                // Control goes into the branch, and the branch's own chain decides what runs
                // afterwards.
                if (this.positiveFlowCommand != null)
                {
                    this.positiveFlowCommand.Execute(context);
                }
                else
                {
                    this.ExecuteNextCommandIfAvailable(context);
                }
            }
            else
            {
                if (this.negativeFlowCommand != null)
                {
                    this.negativeFlowCommand.Execute(context);
                }
                else
                {
                    this.ExecuteNextCommandIfAvailable(context);
                }
            }
        }

        public override string ToString()
        {
            var summary = new StringBuilder();

            summary.AppendFormat(@"DecisionCommand (selector='{0}'){1}", this.selector, Environment.NewLine);

            if (this.positiveFlowCommand != null)
            {
                summary.AppendFormat(@"positive: {0}{1}", this.positiveFlowCommand, Environment.NewLine);
            }

            if (this.negativeFlowCommand != null)
            {
                summary.AppendFormat(@"negative: {0}{1}", this.negativeFlowCommand, Environment.NewLine);
            }

            // Appending the next command's ToString makes the summary recurse down the whole chain
            // after this decision.
            if (this.NextCommand != null)
            {
                summary.Append(this.NextCommand);
            }

            return summary.ToString();
        }
    }
}
