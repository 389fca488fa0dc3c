/*
 * Stores parsed argument values keyed by lowercased name, so setting, checking and getting are all
 * case-insensitive. A later set for the same name overwrites the earlier value.
 */
using System.Collections.Generic;

namespace Valtenor.Common.Commands {
    public class CommandArgumentValues : ICommandArgumentValues {
        private Dictionary<string, object> args = new Dictionary<string, object>();

        /// <summary>
        /// Throws KeyNotFoundException when no value was stored under the name.
        /// </summary>
        public object GetArgumentValue(string argumentName) {
            return args[argumentName.ToLowerInvariant()];
        }

        public bool HasArgumentValue(string argumentName) {
            return args.ContainsKey(argumentName.ToLowerInvariant());
        }

        public void SetArgumentValue(string argumentName, object argumentValue) {
            args[argumentName.ToLowerInvariant()] = argumentValue;
        }
    }
}
