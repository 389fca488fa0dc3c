namespace Valtenor.Common.Props
{
    using System;
    using Valtenor.Common.Parsing;

    /// <summary>
    /// Converts property values of one native type from and to strings and other types.
    /// </summary>
    public interface ITypeHandler
    {
        /// <summary>
        /// Gets the native value type.
        /// </summary>
        Type NativeValueType { get; }

        /// <summary>
        /// Gets the human readable type name.
        /// </summary>
        string TypeHumanName { get; }

        /// <summary>
        /// Returns whether values of the type are already native.
        /// </summary>
        bool IsNativeValueType(Type valueType);

        /// <summary>
        /// Returns whether values of the type can be converted.
        /// </summary>
        bool CanConvertFromValueType(Type valueType);

        /// <summary>
        /// Converts a value (a string is parsed) to the native type.
        /// </summary>
        object ConvertFrom(string propertyName, object value);

        /// <summary>
        /// Parses the text into a native value.
        /// </summary>
        object ParseValue(string propertyName, string value, ParsingContext parsingContext);

        /// <summary>
        /// Checks that the text parses; throws when it does not.
        /// </summary>
        void ValidateValue(string propertyName, string value, ParsingContext parsingContext);

        /// <summary>
        /// Formats a native value as text.
        /// </summary>
        string ValueToString(object value);
    }
}
