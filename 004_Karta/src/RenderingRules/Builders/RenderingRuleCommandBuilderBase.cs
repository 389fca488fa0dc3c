/*
 * Shared base for the nested command builders. It stores the parent builder and the command being
 * built, copies the parent's properties registry, and supplies the fluent members every builder
 * exposes. By default, adding child commands and Else, ElseIf and ElseFor throw
 * InvalidOperationException, so only subclasses that override them accept children or branches.
 * End returns the built command to the parent, and EndRule repeats End until it reaches the rule
 * root.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Valtenor.OsmLibrary.Specifications;

namespace Karta.RenderingRules.Builders
{
    public abstract class RenderingRuleCommandBuilderBase<TCommand> :
        IRenderingRuleCommandBuilder
        where TCommand : IRenderingRuleCommand
    {
        private readonly IRenderingRuleCommandBuilder parentBuilder;
        private TCommand command;
        private IRenderingPropertiesRegistry renderingPropertiesRegistry;

        protected RenderingRuleCommandBuilderBase(IRenderingRuleCommandBuilder parentBuilder)
        {
            this.parentBuilder = parentBuilder;
            // The parent must be non-null; its registry reference is copied once, so nested
            // builders use the same registry as their parent.
            renderingPropertiesRegistry = parentBuilder.PropertiesRegistry;
        }

        /// <summary>
        /// Subclasses set this in their constructors; BuiltCommand exposes the same value through
        /// the interface.
        /// </summary>
        protected TCommand Command
        {
            get { return command; }
            set { command = value; }
        }

        #region IRenderingRuleCommandBuilder Members

        public IRenderingPropertiesRegistry PropertiesRegistry
        {
            get { return renderingPropertiesRegistry; }
        }

        public IRenderingRuleCommand BuiltCommand
        {
            get { return command; }
        }

        public DefinePropertiesCommandBuilder Define
        {
            get { return new DefinePropertiesCommandBuilder(this, renderingPropertiesRegistry); }
        }

        public virtual IRenderingRuleCommandBuilder Else
        {
            get { throw new InvalidOperationException(); }
        }

        public virtual IRenderingRuleCommandBuilder End
        {
            get
            {
                // The parent receives this command only at close, after its children are attached;
                // reading End twice adds it twice.
                ParentBuilder.AddCommand(Command);
                return ParentBuilder;
            }
        }

        [SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily")]
        public RenderingRulesBuilder EndRule
        {
            get
            {
                // Closes one level per step: for an If nested in a For under a rule, the loop
                // calls End twice, reaching the rule root, and then registers the rule. Else-if
                // and else-for builders close several levels in a single End.
                IRenderingRuleCommandBuilder parentBuilder = this;
                do
                {
                    parentBuilder = parentBuilder.End;
                } while (!(parentBuilder is RenderingRule2Builder));

                return ((RenderingRule2Builder)parentBuilder).EndRule;
            }
        }

        public IRenderingRuleCommandBuilder ParentBuilder
        {
            get { return parentBuilder; }
        }

        /// <summary>
        /// Terminates processing of command chain - use for exception rules
        /// </summary>
        public IRenderingRuleCommandBuilder Stop
        {
            get
            {
                // Works only in subclasses that override AddCommand; here the default AddCommand
                // throws.
                AddCommand(new StopProcessingCommand());
                return this;
            }
        }

        public DrawCommandBuilder Draw(string drawWhat)
        {
            return new DrawCommandBuilder(this, drawWhat);
        }

        public virtual void AddCommand(IRenderingRuleCommand command)
        {
            // Default for builders that take no child commands.
            throw new InvalidOperationException();
        }

        public virtual ElseForCommandBuilder ElseFor(ISpatialCondition condition)
        {
            throw new InvalidOperationException();
        }

        public virtual ElseIfCommandBuilder ElseIf(string selector)
        {
            throw new InvalidOperationException();
        }

        public ForCommandBuilder For(ISpatialCondition condition)
        {
            // Nested blocks take this builder as parent, so their End adds into this builder's
            // command.
            return new ForCommandBuilder(this, condition);
        }

        public IfCommandBuilder If(string selector)
        {
            return new IfCommandBuilder(this, selector);
        }

        #endregion
    }
}
