/*
 * Describes a user command so parsers can match its aliases, find its arguments by name and then
 * copy the parsed values onto a command instance.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Valtenor.Common.Commands {
    /// <summary>
    /// Metadata of a user command: aliases, help and arguments.
    /// </summary>
    public interface ICommandInfo {
        /// <summary>
        /// Silences the code-analysis rule against properties that return arrays, here for the
        /// alias list.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays")]
        string[] Aliases { get; }

        IDictionary<string, ICommandArgumentInfo> Arguments { get; }

        ICommandArgumentInfo DefaultArgument { get; }

        string Description { get; }

        string HelpLink { get; }

        bool Hidden { get; }

        bool HasAnonymousArgument { get; }

        IList<ICommandArgumentInfo> VisibleArguments { get; }

        ICommandArgumentInfo GetArgument(string argumentName);

        bool HasArgument(string argumentName);

        /// <summary>
        /// Last step after parsing: moves the parsed argument values onto the command object.
        /// </summary>
        void AssignArgumentValuesToCommand(IUserCommand command, ICommandArgumentValues values);
    }
}
