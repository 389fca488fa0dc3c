namespace Valtenor.Common.Props.PropertyTypes
{
    using System;
    using Valtenor.Common.Parsing;

    /// <summary>
    /// Handles the C# enumerations.
    /// </summary>
    /// <typeparam name="TEnum">The type of the enum.</typeparam>
    public abstract class EnumTypeHandlerBase<TEnum> : TypeHandlerBase where TEnum : struct
    {
        /// <summary>
        /// Gets the native (i.e. C# type) for which this handler stores values.
        /// </summary>
        /// <value>For <typeparamref name="TEnum"/> handler it is <typeparamref name="TEnum"/>.</value>
        public override Type NativeValueType
        {
            get { return typeof(TEnum); }
        }

        /// <summary>
        /// Parses the value, first trying to recognize it and then parsing it by the enum names.
        /// </summary>
        /// <param name="name">The name of the thing being parsed.</param>
        /// <param name="value">The value.</param>
        /// <param name="parsingContext">The parsing context.</param>
        /// <returns>
        /// Value has been converted to the native type, or in case of failure any other type as the return.
        /// </returns>
        public override object ParseValue(string name, string value, ParsingContext parsingContext)
        {
            // Blank and whitespace-only input is rejected before any enum parsing.
            if (value == null || string.IsNullOrEmpty(value.Trim()))
            {
                ThrowFormatException(name, "Missing value");
            }

            // ReSharper disable AssignNullToNotNullAttribute
            try
            {
                // A subclass's own recognition runs first, so its aliases win over enum names.
                TEnum? parsedValue = this.RecognizeValue(value);
                if (parsedValue != null)
                {
                    return parsedValue;
                }

                // Matching ignores case and also accepts numeric strings, e.g. "3" parses even if
                // no member has that value.
                return Enum.Parse(typeof(TEnum), value, true);
            }
            catch (ArgumentException)
            {
                ThrowFormatException(name, "Invalid value");
                return null;
            }

            // ReSharper restore AssignNullToNotNullAttribute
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
            // Names are written in lower case, which the case-insensitive parse still reads back.
            return base.ValueToString(value).ToLowerInvariant();
        }

        /// <summary>
        /// Recognizes the value. By default it does not recognize any value.
        /// </summary>
        /// <param name="value">Value.</param>
        /// <returns>If value can be parsed, it returns it otherwise returns null.</returns>
        protected virtual TEnum? RecognizeValue(string value)
        {
            return null;
        }
    }
}
