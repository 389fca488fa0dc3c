using System;

namespace Valtenor.Common.Commands {
    /// <summary>
    /// Base of the parser strategies: drops the command name (one of its aliases) from the start
    /// of the line, if it is there.
    /// </summary>
    public abstract class CommandArgumentsParserStrategyBase : ICommandArgumentsParserStrategy {
        public abstract bool IsApplicable(ICommandInfo commandInfo);

        public void Parse(CommandArgumentsParser parser, ICommandInfo commandInfo, string commandLine, ICommandArgumentValues argumentValues) {
            ParseArguments(parser, commandInfo, StripCommandName(commandInfo, commandLine).Trim(), argumentValues);
        }

        /// <summary>
        /// Parses the arguments text (the line without the command name).
        /// </summary>
        protected abstract void ParseArguments(CommandArgumentsParser parser, ICommandInfo commandInfo, string argumentsText, ICommandArgumentValues argumentValues);

        private static string StripCommandName(ICommandInfo commandInfo, string commandLine) {
            if (commandInfo.Aliases == null)
                return commandLine;

            int end = 0;
            while (end < commandLine.Length && !char.IsWhiteSpace(commandLine, end))
                end++;
            string firstWord = commandLine.Substring(0, end);
            foreach (string alias in commandInfo.Aliases) {
                if (string.Equals(alias, firstWord, StringComparison.OrdinalIgnoreCase))
                    return commandLine.Substring(end);
            }

            return commandLine;
        }
    }
}
