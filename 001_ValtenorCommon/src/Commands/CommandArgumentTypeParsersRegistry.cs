/*
 * Turns the text of one argument into a value of the argument's declared type. A Nullable<T> type
 * is first reduced to T. After that, the checks run in order: a parser registered for that type,
 * enums, types implementing ISelfDescribingType, and finally Convert.ChangeType. The registry is
 * itself an ICommandArgumentTypeParser, so it can be handed to CommandArgumentsParser as its type
 * parser.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Valtenor.Common.Props;
using System.Diagnostics.CodeAnalysis;

namespace Valtenor.Common.Commands {
    public class CommandArgumentTypeParsersRegistry : ICommandArgumentTypeParser, ICommandArgumentTypeParsersRegistry {
        private Dictionary<Type, ICommandArgumentTypeParser> registeredParsers = new Dictionary<Type, ICommandArgumentTypeParser>();

        /// <summary>
        /// Dictionary.Add throws ArgumentException if a parser for the same type is already
        /// registered.
        /// </summary>
        public void RegisterTypeParser<T>(ICommandArgumentTypeParser typeParser) {
            registeredParsers.Add(typeof(T), typeParser);
        }

        public object ParseValue(ICommandArgumentInfo argumentInfo, string value) {
            Type type = argumentInfo.ArgumentType;
            // Unwrapping first means a parser registered for int also handles int? arguments; that
            // parser still receives the original argument info.
            if(type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>))
                type = Nullable.GetUnderlyingType(type);
            if(registeredParsers.ContainsKey(type))
                return registeredParsers[type].ParseValue(argumentInfo, value);
            // Enum names match case-insensitively; this call sits outside the try, so its
            // ArgumentException is not wrapped.
            if(type.IsEnum)
                return Enum.Parse(type, value, true);
            try {
                if (typeof(ISelfDescribingType).IsAssignableFrom(type)) {
                    var instance = (ISelfDescribingType) Activator.CreateInstance(type);
                    instance.Parse(value);
                    return instance;
                }
                return ConvertArgValueFromStringNonNullable(value, type);
            } catch(ArgumentException ex) {
                var message = string.Format(CultureInfo.InvariantCulture, "Argument {0} has invalid value ('{1}')", argumentInfo.ArgumentName, value);
                throw new CommandParsingException(message, ex);
            } catch(FormatException ex) {
                var message = string.Format(CultureInfo.InvariantCulture, "Argument {0} has invalid value ('{1}')", argumentInfo.ArgumentName, value);
                throw new CommandParsingException(message, ex);
            }
        }

        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "argumentInfo")]
        private static object ConvertArgValueFromStringNonNullable(string argValue, Type argType) {
            // Invariant culture makes "1.5" become 1.5 for a double whatever the machine's locale.
            return Convert.ChangeType(argValue, argType, CultureInfo.InvariantCulture);
        }
    }
}
