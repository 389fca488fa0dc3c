using System;

namespace Valtenor.Common.Commands {
    /// <summary>
    /// Describes one command argument.
    /// </summary>
    public interface ICommandArgumentInfo {
        string ArgumentName { get; }

        Type ArgumentType { get; }

        string Description { get; }

        bool IsAnonymous { get; }

        bool IsDefault { get; }

        bool IsHidden { get; }

        bool IsOptional { get; }

        /// <summary>
        /// Gets the scripting parameter type supplying the value when it is not given (or null).
        /// </summary>
        Type ParameterType { get; }
    }
}
