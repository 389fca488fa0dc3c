using System;

namespace Valtenor.Common.Commands {
    /// <summary>
    /// A value of the application (e.g. the printing bounds) that commands get for their
    /// arguments of its type when the user does not give them.
    /// </summary>
    public interface IScriptingParameter {
        /// <summary>
        /// Gets the argument type this parameter supplies.
        /// </summary>
        Type BoundToArgumentType { get; }

        string HumanReadableDescription { get; }

        bool IsExplicitlySet { get; }

        object FetchValue();

        void SetValue(object value);

        void ResetValue();
    }
}
