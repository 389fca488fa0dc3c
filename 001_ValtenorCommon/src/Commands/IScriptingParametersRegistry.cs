using System;

namespace Valtenor.Common.Commands {
    /// <summary>
    /// Supplies values for command arguments that were not given on the command line.
    /// </summary>
    public interface IScriptingParametersRegistry {
        /// <summary>
        /// Fetches the value of the scripting parameter of the given (parameter) type.
        /// </summary>
        /// <returns>The value, or null if there is none.</returns>
        object FetchParameterValueForParameterType(Type parameterType);

        /// <summary>
        /// Fetches the value of the scripting parameter bound to the given argument type.
        /// </summary>
        /// <returns>The value, or null if there is none.</returns>
        object FetchParameterValueForArgumentType(Type argumentType);
    }
}
