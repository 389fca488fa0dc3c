/*
 * Turns a command line into argument values for a described command. ParseArgs trims the line and
 * lets the first applicable strategy fill a CommandArgumentValues. It then fills every remaining
 * required argument from the scripting parameters registry. Strategies receive this parser so they
 * can call back into ParseArgValue, which routes each piece of text through the injected type
 * parser.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

namespace Valtenor.Common.Commands {
    public class CommandArgumentsParser : ICommandArgumentsParser {
        private readonly ICommandArgumentTypeParser typeParser;
        private readonly IScriptingParametersRegistry scriptingParametersRegistry;
        private List<ICommandArgumentsParserStrategy> strategies = new List<ICommandArgumentsParserStrategy>();

        public CommandArgumentsParser(ICommandArgumentTypeParser typeParser, IScriptingParametersRegistry scriptingParametersRegistry) {
            this.typeParser = typeParser;
            this.scriptingParametersRegistry = scriptingParametersRegistry;
            // Order matters: ParseArgs uses only the first strategy whose IsApplicable returns
            // true.
            strategies.Add(new NoArgumentsCommandArgumentsParserStrategy());
            strategies.Add(new SingleArgumentCommandArgumentsParserStrategy());
            strategies.Add(new MultipleArgumentsCommandArgumentsParserStrategy());
        }

        public ICommandArgumentValues ParseArgs(ICommandInfo commandInfo, string commandLine) {
            var argumentValues = new CommandArgumentValues();

            commandLine = commandLine.Trim();

            // If no strategy applies, nothing is parsed from the line and required arguments rely
            // entirely on the registry step below.
            foreach(var strategy in strategies) {
                if (strategy.IsApplicable(commandInfo)) {
                    strategy.Parse(this, commandInfo, commandLine, argumentValues);
                    break;
                }
            }

            FetchMissingArgumentsFromRegistry(commandInfo, argumentValues);

            return argumentValues;
        }

        public object ParseArgValue(ICommandArgumentInfo argument, string value) {
            try {
                return typeParser.ParseValue(argument, value);
            } catch(FormatException ex) {
                var message = string.Format(CultureInfo.InvariantCulture, "Argument {0} has invalid value ('{1}')", argument.ArgumentName, value);
                throw new CommandParsingException(message, ex);
            }
        }

        private void FetchMissingArgumentsFromRegistry(ICommandInfo commandInfo, ICommandArgumentValues argumentValues) {
            foreach(var argument in commandInfo.Arguments.Values) {
                // Optional arguments left without a value stay absent, so
                // AssignArgumentValuesToCommand leaves the matching property unchanged.
                if (!argumentValues.HasArgumentValue(argument.ArgumentName) && !argument.IsOptional) {
                    object argumentValue;
                    // A declared ParameterType takes precedence over the argument's own type when
                    // asking the registry.
                    if(argument.ParameterType != null) 
                        argumentValue = scriptingParametersRegistry.FetchParameterValueForParameterType(argument.ParameterType);
                    else
                        argumentValue = scriptingParametersRegistry.FetchParameterValueForArgumentType(argument.ArgumentType);
                    
                    // A null from the registry means the required argument cannot be satisfied, so
                    // parsing fails.
                    if (argumentValue == null)
                        throw new CommandParsingException(string.Format(CultureInfo.InvariantCulture, "Argument '{0}' does not have a value", argument.ArgumentName));
                    argumentValues.SetArgumentValue(argument.ArgumentName, argumentValue);
                }
            }
        }
    }
}
