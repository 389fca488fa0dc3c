namespace Valtenor.Common.Misc
{
    using System;
    using System.Globalization;
    using System.Runtime.Serialization;

    /// <summary>
    /// Thrown when a file does not follow the format it should have.
    /// </summary>
    [Serializable]
    public class InvalidFileFormatException : Exception
    {
        private readonly string fileFormat;

        /// <summary>
        /// Initializes a new instance of the <see cref="InvalidFileFormatException"/> class.
        /// </summary>
        /// <param name="fileFormat">The name of the expected format (e.g. "DBF").</param>
        /// <param name="message">What is wrong.</param>
        public InvalidFileFormatException(string fileFormat, string message)
            : base(string.Format(CultureInfo.InvariantCulture, "Invalid {0} file: {1}", fileFormat, message))
        {
            this.fileFormat = fileFormat;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InvalidFileFormatException"/> class from serialized data.
        /// </summary>
        /// <param name="info">The serialization info.</param>
        /// <param name="context">The streaming context.</param>
        protected InvalidFileFormatException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            this.fileFormat = info.GetString("FileFormat");
        }

        /// <summary>
        /// Gets the name of the expected format.
        /// </summary>
        public string FileFormat
        {
            get { return this.fileFormat; }
        }

        /// <inheritdoc/>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("FileFormat", this.fileFormat);
        }
    }
}
