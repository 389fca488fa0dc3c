namespace Valtenor.OsmLibrary.CoastlinesProcessing
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Thrown when the coastlines of the data cannot be turned into land and sea polygons.
    /// </summary>
    [Serializable]
    public class CoastlineProcessingException : Exception
    {
        private readonly CoastlineProcessingErrorCode errorCode;

        /// <summary>
        /// Initializes a new instance of the <see cref="CoastlineProcessingException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="errorCode">The error code.</param>
        public CoastlineProcessingException(string message, CoastlineProcessingErrorCode errorCode)
            : base(message)
        {
            this.errorCode = errorCode;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CoastlineProcessingException"/> class with serialized data.
        /// </summary>
        protected CoastlineProcessingException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            this.errorCode = (CoastlineProcessingErrorCode)info.GetInt32("ErrorCode");
        }

        /// <summary>
        /// Gets the error code.
        /// </summary>
        public CoastlineProcessingErrorCode ErrorCode
        {
            get { return this.errorCode; }
        }

        /// <inheritdoc />
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("ErrorCode", (int)this.errorCode);
        }
    }
}
