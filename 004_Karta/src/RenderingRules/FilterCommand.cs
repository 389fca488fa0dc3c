using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Text;
using Valtenor.OsmLibrary.Specifications;

namespace Karta.RenderingRules
{
    /// <summary>
    /// Rule step <c>for</c> (and <c>elsefor</c>): splits the processed feature by a spatial
    /// condition. The elements that meet the condition go through the positive flow, the others
    /// through the negative flow; a missing flow lets that part go on with the next command.
    /// </summary>
    public class FilterCommand : RenderingRuleCommandBase
    {
        private ISpatialCondition filter;
        private IRenderingRuleCommand positiveFlowCommand;
        private IRenderingRuleCommand negativeFlowCommand;

        public FilterCommand()
        {
        }

        public FilterCommand(ISpatialCondition filter)
        {
            this.filter = filter;
        }

        public ISpatialCondition Filter
        {
            get { return filter; }
            set { filter = value; }
        }

        public IRenderingRuleCommand PositiveFlowCommand
        {
            get { return positiveFlowCommand; }
            set { positiveFlowCommand = value; }
        }

        public IRenderingRuleCommand NegativeFlowCommand
        {
            get { return negativeFlowCommand; }
            set { negativeFlowCommand = value; }
        }

        public override void Execute(IRenderingRulesProcessingContext context)
        {
            // Loaded once here, so both forks start from the same feature.
            if (context.FetchProcessedFeature() == null)
            {
                return;
            }

            // Each part gets its own fork: filtering narrows the fork's feature, and properties
            // defined in one flow must not reach the other.
            IRenderingRulesProcessingContext positiveContext = context.Fork();
            if (positiveContext.ApplyFilter(filter))
            {
                ExecuteFlow(positiveFlowCommand, positiveContext);
            }

            IRenderingRulesProcessingContext negativeContext = context.Fork();
            if (negativeContext.ApplyFilterNegative(filter))
            {
                ExecuteFlow(negativeFlowCommand, negativeContext);
            }
        }

        [SuppressMessage("Microsoft.Usage", "CA2233:OperationsShouldNotOverflow", MessageId = "depth+1")]
        public override void Dump(int depth, Action<int, string> dumpAction)
        {
            dumpAction(depth, string.Format(CultureInfo.InvariantCulture, @"Filter ('{0}')", filter));

            if (positiveFlowCommand != null)
            {
                dumpAction(depth + 1, "Positive flow:");
                positiveFlowCommand.Dump(depth + 1, dumpAction);
            }

            if (negativeFlowCommand != null)
            {
                dumpAction(depth + 1, "Negative flow:");
                negativeFlowCommand.Dump(depth + 1, dumpAction);
            }

            base.Dump(depth, dumpAction);
        }

        public override string ToString()
        {
            var summary = new StringBuilder();
            summary.AppendFormat(CultureInfo.InvariantCulture, @"FilterCommand (filter='{0}'){1}", filter, Environment.NewLine);
            if (positiveFlowCommand != null)
            {
                summary.AppendFormat(CultureInfo.InvariantCulture, @"positive: {0}{1}", positiveFlowCommand, Environment.NewLine);
            }
            if (negativeFlowCommand != null)
            {
                summary.AppendFormat(CultureInfo.InvariantCulture, @"negative: {0}{1}", negativeFlowCommand, Environment.NewLine);
            }
            if (NextCommand != null)
            {
                summary.Append(NextCommand);
            }
            return summary.ToString();
        }

        private void ExecuteFlow(IRenderingRuleCommand flowCommand, IRenderingRulesProcessingContext flowContext)
        {
            if (flowCommand != null)
            {
                flowCommand.Execute(flowContext);
            }
            else
            {
                ExecuteNextCommandIfAvailable(flowContext);
            }
        }
    }
}
