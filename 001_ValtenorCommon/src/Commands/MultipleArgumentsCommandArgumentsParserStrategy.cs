/*
 * Reads the arguments of commands with several arguments: the text is split into extracted
 * arguments, each is matched to a command argument by name or by position, converted through the
 * parser's ParseArgValue and stored; an unknown name, an unnamed value with no free slot, or a
 * repeated argument throws CommandParsingException.
 */
using System.Globalization;
using System.Linq;

namespace Valtenor.Common.Commands {
    /// <summary>
    /// For commands with several arguments: <c>name=value</c> pairs set the named arguments, and
    /// unnamed values go in order to the default and anonymous arguments not yet set.
    /// </summary>
    public class MultipleArgumentsCommandArgumentsParserStrategy : CommandArgumentsParserStrategyBase {
        public override bool IsApplicable(ICommandInfo commandInfo) {
            // Applies only from two arguments up; a command with one argument or none gets false
            // here.
            return commandInfo.Arguments.Count > 1;
        }

        protected override void ParseArguments(CommandArgumentsParser parser, ICommandInfo commandInfo, string argumentsText, ICommandArgumentValues argumentValues) {
            ExtractedCommandArgumentsCollection extracted = new CommandArgumentsExtractor().ExtractCommandArguments(argumentsText);
            foreach (ExtractedCommandArgument extractedArgument in extracted) {
                ICommandArgumentInfo argument;
                if (extractedArgument.HasName) {
                    if (!commandInfo.HasArgument(extractedArgument.Name))
                        throw new CommandParsingException(string.Format(CultureInfo.InvariantCulture, "Unknown argument '{0}'", extractedArgument.Name));
                    argument = commandInfo.GetArgument(extractedArgument.Name);
                } else {
                    // An unnamed value takes the first default or anonymous argument still without
                    // a value, in the dictionary's order; if that argument was already set by
                    // name, the value goes to the next such argument.
                    argument = commandInfo.Arguments.Values.FirstOrDefault(a => (a.IsDefault || a.IsAnonymous) && !argumentValues.HasArgumentValue(a.ArgumentName));
                    if (argument == null)
                        throw new CommandParsingException(string.Format(CultureInfo.InvariantCulture, "Unexpected argument '{0}'", extractedArgument.RawText));
                }

                // Catches a name given twice, or a name given after an unnamed value already
                // filled that argument.
                if (argumentValues.HasArgumentValue(argument.ArgumentName))
                    throw new CommandParsingException(string.Format(CultureInfo.InvariantCulture, "Argument '{0}' is given more than once", argument.ArgumentName));
                argumentValues.SetArgumentValue(argument.ArgumentName, parser.ParseArgValue(argument, extractedArgument.Value));
            }
        }
    }
}
