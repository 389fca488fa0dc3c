/*
 * Declares a fluent builder for rendering rule commands. The block-opening calls (If, ElseIf, For,
 * ElseFor, Draw and the Define property) return their own builder types, while Else, End and Stop
 * return this interface again, so calls chain. ParentBuilder links a nested builder to the one
 * enclosing it, and EndRule leaves the chain with a RenderingRulesBuilder.
 */
using System.Diagnostics.CodeAnalysis;
using Valtenor.OsmLibrary.Specifications;

namespace Karta.RenderingRules.Builders {
    public interface IRenderingRuleCommandBuilder {
        IRenderingPropertiesRegistry PropertiesRegistry { get; }

        IRenderingRuleCommand BuiltCommand { get; }

        DefinePropertiesCommandBuilder Define { get; }

        /// <summary>
        /// CA1716 flags names that are keywords in some .NET languages, such as Else, End, Stop,
        /// For and If in Visual Basic, so each such member carries its own suppression.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "Else")]
        IRenderingRuleCommandBuilder Else { get; }

        [SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "End")]
        IRenderingRuleCommandBuilder End { get; }

        RenderingRulesBuilder EndRule { get; }

        IRenderingRuleCommandBuilder ParentBuilder { get; }

        [SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "Stop")]
        IRenderingRuleCommandBuilder Stop { get; }

        void AddCommand(IRenderingRuleCommand command);

        ElseForCommandBuilder ElseFor(ISpatialCondition condition);

        [SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "ElseIf")]
        ElseIfCommandBuilder ElseIf(string selector);        

        [SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "For")]
        ForCommandBuilder For(ISpatialCondition condition);

        [SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "If")]
        IfCommandBuilder If(string selector);

        DrawCommandBuilder Draw(string drawWhat);
    }
}
