namespace Valtenor.Common.Props.PropertyTypes
{
    using System;
    using Valtenor.Common.Parsing;

    /// <summary>
    /// Handles properties of type <see cref="string"/>.
    /// </summary>
    [StorePropertyType]
    public class StringTypeHandler : TypeHandlerBase
    {
        /// <summary>
        /// Gets the native type, <see cref="string"/>.
        /// </summary>
        public override Type NativeValueType
        {
            get { return typeof(string); }
        }

        /// <summary>
        /// Gets the name of the type.
        /// </summary>
        public override string TypeHumanName
        {
            get { return "string"; }
        }

        /// <summary>
        /// The text is the value.
        /// </summary>
        /// <param name="name">The name of the thing being parsed.</param>
        /// <param name="value">The value.</param>
        /// <param name="parsingContext">The parsing context.</param>
        /// <returns>The text.</returns>
        public override object ParseValue(string name, string value, ParsingContext parsingContext)
        {
            return value;
        }
    }
}
