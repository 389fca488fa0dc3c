using System;
using log4net;

namespace Karta.RenderingRules
{
    /// <summary>
    /// Base abstract command. Provides simple behavior common to all commands.
    /// </summary>
    public abstract class RenderingRuleCommandBase : IRenderingRuleCommand
    {
        private static readonly ILog log = LogManager.GetLogger(typeof (RenderingRuleCommandBase));
        private IRenderingRuleCommand nextCommand;
        private IRenderingRuleCommand parentCommand;

        /// <summary>
        /// Default constructor for command. Each command has also reference to it's parent command, that is required
        /// to properly build nested node structure.
        /// </summary>
        protected RenderingRuleCommandBase()
        {
        }

        protected RenderingRuleCommandBase(IRenderingRuleCommand parentCommand)
        {
            this.parentCommand = parentCommand;
        }

        public IRenderingRuleCommand NextCommand
        {
            get { return nextCommand; }
            set { nextCommand = value; }
        }

        /// <summary>
        /// If this command has no successor, control goes to the successor of the nearest ancestor
        /// that has one. This is how a nested block falls through to the command after it. The
        /// result is null only at the end of the whole chain.
        /// </summary>
        public IRenderingRuleCommand NextCommandToBeExecuted
        {
            get
            {
                if (nextCommand != null)
                {
                    return nextCommand;
                }
                if (parentCommand != null)
                {
                    return parentCommand.NextCommandToBeExecuted;
                }
                return null;
            }
        }

        public IRenderingRuleCommand ParentCommand
        {
            get { return parentCommand; }
            set { parentCommand = value; }
        }

        /// <summary>
        /// Command concrete logic execution. Each command must implement this method.
        /// </summary>
        /// <param name="context"> Rendering context information.</param>
        public abstract void Execute(IRenderingRulesProcessingContext context);

        /// <summary>
        /// Executes all command's children. Serves as implementation of artificial binary tree support.
        /// </summary>
        /// <param name="context"> Rendering context information.</param>
        protected void ExecuteNextCommandIfAvailable(IRenderingRulesProcessingContext context)
        {
            // A command calls this when it lets the chain go on; leaving it out, as
            // StopProcessingCommand does, ends that branch.
            if (NextCommandToBeExecuted != null)
            {
                NextCommandToBeExecuted.Execute(context);
            }
            else
            {
                if (log.IsDebugEnabled)
                {
                    log.Debug("End of fork");
                }
            }
        }

        /// <summary>
        /// Dumps all command's children in depth-first manner.
        /// </summary>
        /// <param name="depth"> Dump depth.</param>
        /// <param name="dumpAction"> Introspection method acceptor.</param>
        public virtual void Dump(int depth, Action<int, string> dumpAction)
        {
            // Only the successor chain is dumped; subclasses with child commands override this to
            // include them.
            if (nextCommand != null)
            {
                nextCommand.Dump(depth, dumpAction);
            }
        }
    }
}
