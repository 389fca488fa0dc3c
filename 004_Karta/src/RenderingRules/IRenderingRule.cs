/*
 * A rendering rule belonging to a ruleset given through AssignOwnerRuleset; it processes a context
 * and dumps itself at a depth through a callback.
 */
using System;

namespace Karta.RenderingRules
{
    /// <summary>
    /// A rendering rule.
    /// </summary>
    public interface IRenderingRule
    {
        IRenderingRuleset OwnerRuleset
        {
            get;
        }

        void AssignOwnerRuleset(IRenderingRuleset ruleset);

        void Dump(int depth, Action<int, string> dumpAction);

        void Process(IRenderingRulesProcessingContext context);
    }
}
