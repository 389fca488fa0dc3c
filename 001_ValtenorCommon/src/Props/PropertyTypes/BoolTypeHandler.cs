namespace Valtenor.Common.Props.PropertyTypes
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using Valtenor.Common.Parsing;

    /// <summary>
    /// Handles properties of type <see cref="bool"/>.
    /// </summary>
    [StorePropertyType]
    public class BoolTypeHandler : TypeHandlerBase
    {
        /// <summary>
        /// Gets the native (i.e. C# type) for which this handler stores values.
        /// </summary>
        /// <value>For bools it is <see cref="bool"/>.</value>
        public override Type NativeValueType
        {
            get { return typeof(bool); }
        }

        /// <summary>
        /// Gets the name of the type. This name should not be localized since it
        /// is used for parsing/serializing.
        /// </summary>
        /// <value>The name of the type.</value>
        public override string TypeHumanName
        {
            get { return "boolean"; }
        }

        /// <summary>
        /// If one converts from a boolean, it should be ok.
        /// </summary>
        /// <param name="name">The name of the thing being converted.</param>
        /// <param name="value">The value.</param>
        /// <returns>
        /// The native type, if the <c>value</c> is boolean or string, otherwise the
        /// conversion is left to the base handler.
        /// </returns>
        [SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily")]
        public override object ConvertFrom(string name, object value)
        {
            if (value is bool)
            {
                return value;
            }

            if (value is string)
            {
                // A null parsing context is passed because bool parsing does not use it.
                return this.ParseValue(name, (string)value, null);
            }

            return base.ConvertFrom(name, value);
        }

        /// <summary>
        /// Parses the value.
        /// </summary>
        /// <param name="name">The name of the thing being parsed.</param>
        /// <param name="value">The value.</param>
        /// <param name="parsingContext">The parsing context.</param>
        /// <returns>The value in the base type.</returns>
        public override object ParseValue(string name, string value, ParsingContext parsingContext)
        {
            try
            {
                // bool.Parse accepts only "true" or "false" in any letter case, with surrounding
                // whitespace; a null input throws ArgumentNullException, which the catch does not
                // cover.
                return bool.Parse(value);
            }
            catch (FormatException e)
            {
                ThrowFormatException(name, e.Message);
            }

            // Reached only if ThrowFormatException returns, which the compiler needs for flow
            // analysis.
            return false;
        }
    }
}
