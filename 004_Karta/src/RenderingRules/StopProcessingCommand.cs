using log4net;

namespace Karta.RenderingRules
{
    /// <summary>
    /// Command that stops execution of any children nodes.
    /// </summary>
    public class StopProcessingCommand : RenderingRuleCommandBase
    {
        private static readonly ILog log = LogManager.GetLogger(typeof (StopProcessingCommand));

        public StopProcessingCommand()
        {
        }

        /// <summary>
        /// Executes this command. Performs no action, but exits in order to stop
        /// execution of any children nodes.
        /// </summary>
        /// <param name="context">The context.</param>
        public override void Execute(IRenderingRulesProcessingContext context)
        {
            if (log.IsDebugEnabled)
            {
                log.DebugFormat("Execute (context='{0}')", context);
            }
        }
    }
}
