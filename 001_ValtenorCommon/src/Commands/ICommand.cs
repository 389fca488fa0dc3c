using Valtenor.Common.Tasks;

namespace Valtenor.Common.Commands {
    /// <summary>
    /// A command that can be executed.
    /// </summary>
    public interface ICommand {
        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="context">The execution context (output, abort requests).</param>
        void Execute(ITaskExecutionContext context);
    }
}
