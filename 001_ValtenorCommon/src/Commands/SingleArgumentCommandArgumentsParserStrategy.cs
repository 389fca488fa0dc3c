using System;
using System.Linq;

namespace Valtenor.Common.Commands {
    /// <summary>
    /// For commands with one argument: the rest of the line (quotes removed) is its value, written
    /// either plainly or as <c>name=value</c>.
    /// </summary>
    public class SingleArgumentCommandArgumentsParserStrategy : CommandArgumentsParserStrategyBase {
        public override bool IsApplicable(ICommandInfo commandInfo) {
            return commandInfo.Arguments.Count == 1;
        }

        protected override void ParseArguments(CommandArgumentsParser parser, ICommandInfo commandInfo, string argumentsText, ICommandArgumentValues argumentValues) {
            if (argumentsText.Length == 0)
                return;

            ICommandArgumentInfo argument = commandInfo.Arguments.Values.First();
            string prefix = argument.ArgumentName + "=";
            if (argumentsText.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                argumentsText = argumentsText.Substring(prefix.Length);

            string value = argumentsText.Replace("\"", string.Empty);
            argumentValues.SetArgumentValue(argument.ArgumentName, parser.ParseArgValue(argument, value));
        }
    }
}
