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
    }
}
