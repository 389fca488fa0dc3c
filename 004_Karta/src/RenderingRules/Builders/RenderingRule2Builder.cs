/*
 * Root builder for one rendering rule. It parses the target selector into a RenderingRule and
 * keeps the rule's top-level command chain. Nested If, For, Draw and Define builders take it as
 * their parent and return their commands to it through AddCommand. EndRule finally registers the
 * rule with the rules builder. Else, End, ElseIf and ElseFor throw, because the rule root has no
 * branch to switch and no parent to return to.
 */
using Valtenor.OsmLibrary.Features;
using Valtenor.OsmLibrary.Specifications;

namespace Karta.RenderingRules.Builders
{
    public class RenderingRule2Builder : IRenderingRuleCommandBuilder
    {
        /// <summary>
        /// Passed to child builders, which copy it from PropertiesRegistry in their constructors.
        /// </summary>
        private IRenderingPropertiesRegistry propertiesRegistry;
        private readonly RenderingRulesBuilder rulesBuilder;
        private RenderingRule rule;

        public RenderingRule2Builder(RenderingRulesBuilder rulesBuilder,
                                     string selector,
                                     IRenderingPropertiesRegistry propertiesRegistry)
        {
            this.rulesBuilder = rulesBuilder;
            this.propertiesRegistry = propertiesRegistry;
            rule = new RenderingRule();
            rule.FeatureSelector = FeatureSelectorParser.ParseFeatureSelector(selector);
        }

        public IRenderingPropertiesRegistry PropertiesRegistry
        {
            get { return propertiesRegistry; }
        }

        public IRenderingRuleCommand BuiltCommand
        {
            // The root owns no command of its own; top-level commands are chained on the rule
            // instead.
            get { return null; }
        }

        public DefinePropertiesCommandBuilder Define
        {
            get { return new DefinePropertiesCommandBuilder(this, propertiesRegistry); }
        }

        public IRenderingRuleCommandBuilder Else
        {
            get { throw new System.InvalidOperationException(); }
        }

        public IRenderingRuleCommandBuilder End
        {
            // Throws, so the EndRule loop in the base builder must stop at this type before
            // reaching End here, which its type check ensures.
            get { throw new System.InvalidOperationException(); }
        }

        public RenderingRulesBuilder EndRule
        {
            get
            {
                // Each access adds the same rule instance to the ruleset again.
                rulesBuilder.AddRule(rule);
                return rulesBuilder;
            }
        }

        public IRenderingRuleCommandBuilder ParentBuilder
        {
            get { return null; }
        }

        /// <summary>
        /// Terminates processing of command chain - use for exception rules
        /// </summary>
        public IRenderingRuleCommandBuilder Stop
        {
            get
            {
                // Appends a StopProcessingCommand to the top-level chain and returns this builder
                // so more commands can follow.
                AddCommand(new StopProcessingCommand());
                return this;
            }
        }

        public void AddCommand(IRenderingRuleCommand command)
        {
            // Top-level commands get no ParentCommand here; the first becomes StartingCommand, and
            // later ones are linked after the last command by walking NextCommand.
            if (rule.StartingCommand == null)
            {
                rule.StartingCommand = command;
            }
            else
            {
                RenderingRuleCommandBase nextCommand = (RenderingRuleCommandBase)rule.StartingCommand;
                while (nextCommand.NextCommand != null)
                {
                    nextCommand = (RenderingRuleCommandBase)nextCommand.NextCommand;
                }
                nextCommand.NextCommand = command;
            }
        }

        public ElseForCommandBuilder ElseFor(ISpatialCondition condition)
        {
            throw new System.InvalidOperationException();
        }

        public ElseIfCommandBuilder ElseIf(string selector)
        {
            throw new System.InvalidOperationException();
        }

        public ForCommandBuilder For(ISpatialCondition condition)
        {
            // Root-level blocks take this builder as parent, so their End adds their command to
            // this rule's chain.
            return new ForCommandBuilder(this, condition);
        }

        public DrawCommandBuilder Draw(string drawWhat)
        {
            return new DrawCommandBuilder(this, drawWhat);
        }

        public IfCommandBuilder If(string selector)
        {
            return new IfCommandBuilder(this, selector);
        }
    }
}
