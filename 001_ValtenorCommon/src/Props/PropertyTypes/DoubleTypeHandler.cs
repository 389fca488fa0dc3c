namespace Valtenor.Common.Props.PropertyTypes
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using Valtenor.Common.Parsing;

    /// <summary>
    /// Handles values of type <see cref="double"/>.
    /// </summary>
    [StorePropertyType]
    public class DoubleTypeHandler : TypeHandlerBase
    {
        /// <summary>
        /// Gets the native (i.e. C# type) for which this handler stores values.
        /// </summary>
        /// <value>For <see cref="double"/> handler it is <see cref="double"/> type.</value>
        public override Type NativeValueType
        {
            get { return typeof(double); }
        }

        /// <summary>
        /// Gets the name of the type. This name should not be localized since it
        /// is used for parsing/serializing.
        /// </summary>
        /// <value>The name of the type.</value>
        public override string TypeHumanName
        {
            get { return "real number"; }
        }

        /// <summary>
        /// If one converts form a <see cref="double"/> to <see cref="double"/> returns the value unchanged.
        /// </summary>
        /// <param name="name">The name (i.e url) of the thing being converted.</param>
        /// <param name="value">The value to map to the property native type.</param>
        /// <returns>
        /// Returns the converted value for no-native stored values. For native values it just
        /// returns the value as is unless the convert explicitly checks the type for validity.
        /// </returns>
        [SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily")]
        public override object ConvertFrom(string name, object value)
        {
            // Only an exact boxed double passes through; e.g. a boxed int goes to the base
            // conversion.
            if (value is double)
            {
                return value;
            }
            else
            {
                if (value is string)
                {
                    return this.ParseValue(name, (string)value, null);
                }

                return base.ConvertFrom(name, value);
            }
        }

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
            // Uses the invariant culture, so "1.5" parses and "1,5" does not. A null string gives
            // 0 instead of throwing.
            return Convert.ToDouble(value, CultureInfo.InvariantCulture);
        }
    }
}
