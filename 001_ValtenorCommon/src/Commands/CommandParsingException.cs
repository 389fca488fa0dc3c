/*
 * Signals a command line that cannot be parsed, offering the usual constructor set plus the
 * serialization constructor a serializable exception needs.
 */
using System;
using System.Runtime.Serialization;

namespace Valtenor.Common.Commands {
    /// <summary>
    /// Thrown when a command line cannot be parsed.
    /// </summary>
    [Serializable]
    public class CommandParsingException : Exception {
        public CommandParsingException() {
        }

        public CommandParsingException(string message)
            : base(message) {
        }

        public CommandParsingException(string message, Exception innerException)
            : base(message, innerException) {
        }

        /// <summary>
        /// Called by serialization to rebuild the exception from stored data.
        /// </summary>
        protected CommandParsingException(SerializationInfo info, StreamingContext context)
            : base(info, context) {
        }
    }
}
