namespace Valtenor.Common.Props.PropertyTypes
{
    using System;
    using System.Collections.Generic;
    using System.IO;

    /// <summary>
    /// The <see cref="IDictionary&lt;string,string&gt;"/> type handler.
    /// </summary>
    [StorePropertyType]
    public class KeyValueTypeHandler : BinarySerializedTypeHandlerBase
    {
        /// <summary>
        /// Gets the native (i.e. C# type) for which this handler stores values.
        /// </summary>
        /// <value>For dictionaries returns null since the type is defined in descriptor.</value>
        public override Type NativeValueType
        {
            // No single native type is given, because IsNativeValueType accepts any
            // IDictionary<string,string> implementation.
            get { return null; }
        }

        /// <summary>
        /// Gets the name of the type. This name should not be localized since it
        /// is used for parsing/serializing.
        /// </summary>
        /// <value>The name of the type.</value>
        public override string TypeHumanName
        {
            get { return "key-value dictionary"; }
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
            if (typeof(IDictionary<string, string>).IsAssignableFrom(type))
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
            IDictionary<string, string> dictValue = (IDictionary<string, string>)value;

            // Layout is the entry count, then a key and a value per entry, each length-prefixed;
            // e.g. one entry "a"="b" gives 1, 1, 'a', 1, 'b'.
            writer.Write(dictValue.Count);

            foreach (KeyValuePair<string, string> item in dictValue)
            {
                WriteStringAsBinary(writer, item.Key);
                WriteStringAsBinary(writer, item.Value);
            }
        }

        /// <summary>
        /// Deserializes from binary stream.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <returns>Values as dictionary.</returns>
        protected override object DeserializeFromBinaryStream(BinaryReader reader)
        {
            Dictionary<string, string> dictValue = new Dictionary<string, string>();
            int dictSize = reader.ReadInt32();

            for (int i = 0; i < dictSize; i++)
            {
                string key = ReadStringFromBinary(reader);
                string value = ReadStringFromBinary(reader);
                // A null key read from the stream, or a repeated key, makes Add throw
                // ArgumentException.
                dictValue.Add(key, value);
            }

            return dictValue;
        }
    }
}
