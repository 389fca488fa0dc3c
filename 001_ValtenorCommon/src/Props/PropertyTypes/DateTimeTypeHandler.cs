namespace Valtenor.Common.Props.PropertyTypes
{
    using System;
    using System.Globalization;
    using Valtenor.Common.Parsing;

    /// <summary>
    /// Handles values of type <see cref="DateTime"/>.
    /// </summary>
    [StorePropertyType]
    public class DateTimeTypeHandler : TypeHandlerBase
    {
        /// <summary>
        /// Gets the native (i.e. C# type) for which this handler stores values.
        /// </summary>
        /// <value>For <see cref="DateTime"/> handler it is <see cref="DateTime"/> type.</value>
        public override Type NativeValueType
        {
            get { return typeof(DateTime); }
        }

        /// <summary>
        /// Gets the name of the type. This name should not be localized since it
        /// is used for parsing/serializing.
        /// </summary>
        /// <value>The name of the type.</value>
        public override string TypeHumanName
        {
            get { return "date/time"; }
        }

        /// <summary>
        /// Parses the value.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="value">The value.</param>
        /// <param name="parsingContext">The parsing context.</param>
        /// <returns>
        /// Value has been converted to the native type, or in case of failure any other type as the return.
        /// </returns>
        public override object ParseValue(string name, string value, ParsingContext parsingContext)
        {
            // The string is the ToBinary long, which keeps the DateTimeKind, so values survive a
            // round trip; a human-readable date string is rejected.
            return DateTime.FromBinary(long.Parse(value, CultureInfo.InvariantCulture));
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
            // Written with the invariant culture, so the text matches what ParseValue reads.
            return ((DateTime)value).ToBinary().ToString(CultureInfo.InvariantCulture);
        }
    }
}
