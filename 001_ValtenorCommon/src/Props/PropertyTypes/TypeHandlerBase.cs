namespace Valtenor.Common.Props.PropertyTypes
{
    using System;
    using System.Globalization;
    using Valtenor.Common.Parsing;

    /// <summary>
    /// Base class of the type handlers: converts values of one native type from and to strings.
    /// </summary>
    public abstract class TypeHandlerBase : ITypeHandler
    {
        /// <summary>
        /// Gets the native (i.e. C# type) for which this handler stores values.
        /// </summary>
        public abstract Type NativeValueType { get; }

        /// <summary>
        /// Gets the name of the type, used for parsing/serializing and in messages.
        /// </summary>
        public virtual string TypeHumanName
        {
            get { return this.NativeValueType != null ? this.NativeValueType.Name : this.GetType().Name; }
        }

        /// <summary>
        /// Determines whether <paramref name="type"/> is the native value type.
        /// </summary>
        /// <param name="type">The type to test.</param>
        /// <returns>True if values of the type are stored as they are.</returns>
        public virtual bool IsNativeValueType(Type type)
        {
            return type == this.NativeValueType;
        }

        /// <summary>
        /// Determines whether values of <paramref name="type"/> can be converted by <see cref="ConvertFrom"/>.
        /// </summary>
        /// <param name="type">The type to test.</param>
        /// <returns>True for native values and strings.</returns>
        public virtual bool CanConvertFromValueType(Type type)
        {
            return this.IsNativeValueType(type) || type == typeof(string);
        }

        /// <summary>
        /// Converts a value to the native type: native values are returned as they are, strings are
        /// parsed and other convertible values are changed to the native type.
        /// </summary>
        /// <param name="name">The name of the thing being converted.</param>
        /// <param name="value">The value.</param>
        /// <returns>The native value.</returns>
        public virtual object ConvertFrom(string name, object value)
        {
            if (value == null || this.IsNativeValueType(value.GetType()))
            {
                return value;
            }

            string text = value as string;
            if (text != null)
            {
                return this.ParseValue(name, text, new ParsingContext());
            }

            if (this.NativeValueType == null || !(value is IConvertible))
            {
                throw new NotSupportedException(string.Format(CultureInfo.InvariantCulture, "Cannot convert value of type {0} to {1} for '{2}'.", value.GetType().FullName, this.TypeHumanName, name));
            }

            return Convert.ChangeType(value, this.NativeValueType, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Parses the value.
        /// </summary>
        /// <param name="name">The name of the thing being parsed.</param>
        /// <param name="value">The value.</param>
        /// <param name="parsingContext">The parsing context.</param>
        /// <returns>The native value.</returns>
        public abstract object ParseValue(string name, string value, ParsingContext parsingContext);

        /// <summary>
        /// Checks that the text parses; throws <see cref="FormatException"/> when it does not.
        /// </summary>
        /// <param name="name">The name of the thing being parsed.</param>
        /// <param name="value">The value.</param>
        /// <param name="parsingContext">The parsing context.</param>
        public virtual void ValidateValue(string name, string value, ParsingContext parsingContext)
        {
            this.ParseValue(name, value, parsingContext);
        }

        /// <summary>
        /// Converts the native value to its string form (invariant culture).
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>The string form.</returns>
        public virtual string ValueToString(object value)
        {
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Throws a <see cref="FormatException"/> about an invalid value.
        /// </summary>
        /// <param name="name">The name of the thing being parsed.</param>
        /// <param name="message">The message (a format string when <paramref name="args"/> are given).</param>
        /// <param name="args">The format arguments.</param>
        protected void ThrowFormatException(string name, string message, params object[] args)
        {
            if (args != null && args.Length > 0)
            {
                message = string.Format(CultureInfo.InvariantCulture, message, args);
            }

            throw new FormatException(string.Format(CultureInfo.InvariantCulture, "Invalid {0} value for '{1}': {2}", this.TypeHumanName, name, message));
        }
    }
}
