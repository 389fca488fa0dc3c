namespace Valtenor.Common.Props.PropertyTypes
{
    using System.Collections.Generic;
    using Valtenor.Common.Props;
    using Valtenor.Common.Parsing;

    /// <summary>
    /// Class that stores the value for enumerable property.
    /// </summary>
    public class EnumerationValue : ISelfDescribingType
    {
        /// <summary>
        /// The type's human name.
        /// </summary>
        private readonly string typeHumanName;

        /// <summary>
        /// Stores enumeration values.
        /// </summary>
        private List<string> values = new List<string>();

        /// <summary>
        /// Initializes a new instance of the <see cref="EnumerationValue"/> class.
        /// </summary>
        /// <param name="typeHumanName">Name of the type ID.</param>
        /// <param name="values">The values.</param>
        public EnumerationValue(string typeHumanName, IEnumerable<string> values)
        {
            this.typeHumanName = typeHumanName;
            // The given values are copied, so later changes to the source collection do not affect
            // this instance.
            this.values.AddRange(values);
        }

        /// <summary>
        /// Gets the name of the type ID.
        /// </summary>
        /// <value>The name of the type ID.</value>
        public string TypeHumanName
        {
            get { return this.typeHumanName; }
        }

        /// <summary>
        /// The chosen value (one of the enumeration values).
        /// </summary>
        private string value;

        /// <summary>
        /// Parses the value, which must be one of the enumeration values.
        /// </summary>
        public void Parse(string value)
        {
            if (!this.values.Contains(value))
            {
                throw new System.FormatException(string.Format(System.Globalization.CultureInfo.InvariantCulture, "'{0}' is not a valid {1} value.", value, this.typeHumanName));
            }

            this.value = value;
        }

        /// <summary>
        /// Parses the value, adding an error to the context if it is not one of the enumeration values.
        /// </summary>
        public void Parse(string value, ParsingContext parsingContext)
        {
            if (!this.values.Contains(value))
            {
                parsingContext.AddError(new ParsingError("'{0}' is not a valid {1} value.", value, this.typeHumanName), true);
                return;
            }

            this.value = value;
        }

        /// <summary>
        /// Serializes the chosen value.
        /// </summary>
        public string SerializeToString()
        {
            return this.value;
        }
    }
}
