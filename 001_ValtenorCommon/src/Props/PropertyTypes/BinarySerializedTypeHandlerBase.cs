namespace Valtenor.Common.Props.PropertyTypes
{
    using System;
    using System.IO;
    using System.Text;
    using Valtenor.Common.Parsing;

    /// <summary>
    /// Base class for handling types containing collections.
    /// </summary>
    public abstract class BinarySerializedTypeHandlerBase : TypeHandlerBase
    {
        /// <summary>
        /// The value is to be serialized to a stream..
        /// </summary>
        /// <param name="value">The actual value.</param>
        /// <param name="writer">
        /// The stream to serialize the data to.
        /// </param>
        protected abstract void SerializeToBinaryStream(object value, BinaryWriter writer);

        /// <summary>
        /// Deserializes from binary stream.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <returns>The deserialized value from stream.</returns>
        protected abstract object DeserializeFromBinaryStream(BinaryReader reader);

        /// <summary>
        /// Parses the value.
        /// </summary>
        /// <param name="name">The name of the thing being parsed.</param>
        /// <param name="value">The value.</param>
        /// <param name="parsingContext">The parsing context.</param>
        /// <returns>
        /// Value has been converted to the native type, or in case of failure any other type as the return.
        /// </returns>
        public override object ParseValue(string name, string value, ParsingContext parsingContext)
        {
            // An input that is not valid Base64 throws FormatException, which SetValue wraps into
            // ArgumentException.
            using (MemoryStream ms = new MemoryStream(Convert.FromBase64String(value)))
            {
                using (BinaryReader binaryReader = new BinaryReader(ms))
                {
                    return this.DeserializeFromBinaryStream(binaryReader);
                }
            }
        }

        /// <summary>
        /// Converts the value of the object to a string form.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>
        /// The value as the object.
        /// </returns>
        public override string ValueToString(object value)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                using (BinaryWriter writer = new BinaryWriter(ms))
                {
                    this.SerializeToBinaryStream(value, writer);
                    // Flushing before ToArray makes sure every written byte reaches the memory
                    // stream.
                    writer.Flush();

                    return Convert.ToBase64String(ms.ToArray(), Base64FormattingOptions.None);
                }
            }
        }

        /// <summary>
        /// Reads the string from the binary stream.
        /// </summary>
        /// <param name="reader">The reader position at the correct part of the stream.</param>
        /// <returns>Creates a new string from the contents of the stream.</returns>
        protected static string ReadStringFromBinary(BinaryReader reader)
        {
            // The length prefix is -1 for null, 0 for empty, otherwise a UTF-8 byte count, e.g.
            // "ab" is stored as 2 followed by two bytes.
            int firstInt = reader.ReadInt32();
            if (firstInt == -1)
            {
                return null;
            }
            
            if (firstInt == 0)
            {
                return string.Empty;
            }
            
            // ReadBytes returns fewer bytes at end of stream instead of throwing, so truncated
            // data decodes as a shorter string.
            byte[] byteStr = reader.ReadBytes(firstInt);

            return Encoding.UTF8.GetString(byteStr);
        }

        /// <summary>
        /// Writes the string as a binary to the stream. <c>Null</c> values are handled properly.
        /// </summary>
        /// <param name="writer">The stream to write to.</param>
        /// <param name="value">The value, which can also be <c>null</c> or <c>string.empty</c>.</param>
        protected static void WriteStringAsBinary(BinaryWriter writer, string value)
        {
            if (value == null)
            {
                writer.Write(-1);
                return;
            }

            // The length is a byte count, not a character count, because multi-byte UTF-8
            // characters take more than one byte each.
            byte[] buffer = Encoding.UTF8.GetBytes(value);
            writer.Write(buffer.Length);

            if (buffer.Length > 0)
            {
                writer.Write(buffer);
            }
        }
    }
}
