/*
 * Exception raised for parsing failures; TokenStream throws it, without a message, when a token is
 * read past the end of input.
 */
namespace Valtenor.Common.Parsing
{
    using System;
    using System.Runtime.Serialization;

    [Serializable]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2240:ImplementISerializableCorrectly")]
    public class ParsingException : Exception
    {
        public ParsingException()
        {
        }

        public ParsingException(string message)
            : base(message)
        {
        }

        public ParsingException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Serialization constructor; the class adds no fields, so the base restores all of its
        /// state.
        /// </summary>
        protected ParsingException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
