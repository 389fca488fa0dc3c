/*
 * A command in a linked chain: NextCommand and ParentCommand are settable links,
 * NextCommandToBeExecuted is read-only, and Execute runs the command against a processing context.
 */
using System;

namespace Karta.RenderingRules
{
    public interface IRenderingRuleCommand
    {
        IRenderingRuleCommand NextCommand
        {
            get;
            set;
        }

        IRenderingRuleCommand NextCommandToBeExecuted
        {
            get;
        }

        IRenderingRuleCommand ParentCommand
        {
            get;
            set;
        }

        void Execute(IRenderingRulesProcessingContext context);

        void Dump(int depth, Action<int, string> dumpAction);
    }
}
