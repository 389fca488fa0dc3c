using Valtenor.Common.Tasks;

namespace Valtenor.Common.Commands {
    /// <summary>
    /// Base class of the user commands.
    /// </summary>
    public abstract class UserCommandBase : IUserCommand {
        /// <summary>
        /// Executes the command with the arguments assigned to its properties.
        /// </summary>
        public abstract void Execute(ITaskExecutionContext context);
    }
}
