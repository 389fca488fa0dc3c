namespace Valtenor.Common.Props.PropertyTypes
{
    using System;
    using System.Collections.Generic;
    using System.IO;

    /// <summary>
    /// The <see cref="IEnumerable&lt;T&gt;"/> handler handles all the types
    /// that support <see cref="IEnumerable&lt;string&gt;"/> interface.
    /// </summary>    
    [StorePropertyType]
    public class StringListTypeHandler : BinarySerializedTypeHandlerBase
    {
        /// <summary>
        /// Gets the native (i.e. C# type) for which this handler stores values.
        /// </summary>
        /// <value>For collections returns <see cref="IEnumerable&lt;string&gt;"/> since the type is defined in the descriptor.</value>
        public override Type NativeValueType
        {
            get { return typeof(IEnumerable<string>); }
        }

        /// <summary>
        /// Gets the name of the type. This name should not be localized since it
        /// is used for parsing/serializing.
        /// </summary>
        /// <value>The name of the type.</value>
        public override string TypeHumanName
        {
            get { return "string list"; }
        }

        /// <summary>
        /// Determines whether <paramref name="type"/> is supported as a native
        /// value type.
        /// </summary>
        /// <param name="type">The type to test support for.</param>
        /// <returns>
        /// True if the type is supported, false otherwise.
        /// </returns>
        public override bool IsNativeValueType(Type type)
        {
            // Any IEnumerable<string> qualifies, including a plain string array or a List<string>.
            if (typeof(IEnumerable<string>).IsAssignableFrom(type))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Serializes to a string.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="writer">The writer.</param>
        protected override void SerializeToBinaryStream(object value, BinaryWriter writer)
        {
            IEnumerable<string> enumValue = (IEnumerable<string>)value;
            foreach (string val in enumValue)
            {
                // Each entry is preceded by a 1 marker and the list ends with a 0 byte, so the
                // count never has to be known in advance; e.g. ["x"] gives 1, length 1, 'x', 0.
                writer.Write((byte)1);
                WriteStringAsBinary(writer, val);
            }

            // termination character
            writer.Write((byte)0);
        }

        /// <summary>
        /// Deserializes from binary stream.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <returns>The values from binary stream.</returns>
        protected override object DeserializeFromBinaryStream(BinaryReader reader)
        {
            List<string> enumValue = new List<string>();

            while (true)
            {
                // Any nonzero marker counts as an entry; a stream missing its terminator throws
                // EndOfStreamException.
                if (reader.ReadByte() == 0)
                {
                    // end of enum
                    break;
                }

                string entry = ReadStringFromBinary(reader);
                enumValue.Add(entry);
            }

            return enumValue;
        }
    }
}
