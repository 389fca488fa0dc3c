/*
 * Holds the description of one command argument: its name and CLR type, fixed at construction,
 * plus help text and flags set afterwards. CommandInfo fills these from attributes, and the parser
 * and type parsers read them.
 */
using System;

namespace Valtenor.Common.Commands {
    public class CommandArgumentInfo : ICommandArgumentInfo {
        private readonly string argumentName;
        private readonly Type argumentType;
        private string description;
        private bool isOptional;

        public CommandArgumentInfo(string argumentName, Type argumentType) {
            this.argumentName = argumentName;
            this.argumentType = argumentType;
        }

        public string ArgumentName {
            get { return argumentName; }
        }

        public Type ArgumentType {
            get { return argumentType; }
        }

        public string Description {
            get { return description; }
            set { description = value; }
        }

        public bool IsAnonymous { get; set; }

        public bool IsDefault { get; set; }

        public bool IsHidden { get; set; }

        public bool IsOptional {
            get { return isOptional; }
            set { isOptional = value; }
        }

        /// <summary>
        /// When set, the scripting parameters registry is asked by this type instead of by
        /// ArgumentType for a missing value.
        /// </summary>
        public Type ParameterType { get; set; }
    }
}
