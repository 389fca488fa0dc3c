using System;
using System.Runtime.Serialization;
using System.Diagnostics.CodeAnalysis;

namespace Valtenor.OsmLibrary.Utilities {
    /// <summary>
    /// The exception that is thrown when a way consolidation error occurs.
    /// </summary>
    [Serializable]
    [SuppressMessageAttribute("Microsoft.Design", "CA1032:ImplementStandardExceptionConstructors")]
    public class WaysToPolylinesConsolidatorException : Exception {
        /// <summary>
        /// Initializes a new instance of the <see cref="WaysToPolylinesConsolidatorException"/> class.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public WaysToPolylinesConsolidatorException(string message)
            : base(message) {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WaysToPolylinesConsolidatorException"/> class with serialized data.
        /// </summary>
        /// <param name="info">The <see cref="System.Runtime.Serialization.SerializationInfo"/> that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The <see cref="System.Runtime.Serialization.StreamingContext"/> that contains contextual information about the source or destination.</param>
        protected WaysToPolylinesConsolidatorException(SerializationInfo info, StreamingContext context)
            : base(info, context) {
        }
    }
}
