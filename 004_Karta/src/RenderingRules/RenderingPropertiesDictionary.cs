using System;
using System.Collections.Generic;
using Valtenor.Common.Parsing;
using Valtenor.Common.Props;

namespace Karta.RenderingRules
{
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1711:IdentifiersShouldNotHaveIncorrectSuffix")]
	public class RenderingPropertiesDictionary : ICloneable
    {
        private IRenderingPropertiesRegistry propertiesRegistry;
        private readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        /// <summary>
        /// Creates a new instance of the <c>RenderingPropertiesDictionary</c> class.
        /// </summary>
        /// <param name="renderingPropertiesRegistry">Registry used for property resolution. Will be used to qualify partially (short Id only) defined properties.</param>
        public RenderingPropertiesDictionary(IRenderingPropertiesRegistry renderingPropertiesRegistry)
        {
            propertiesRegistry = renderingPropertiesRegistry;
        }

        /// <summary>
        /// Number of currently defined properties.
        /// </summary>
        public int DefinedPropertiesCount
        {
            get { return properties.Count; }
        }

        /// <summary>
        /// Parses and adds the specified property.
        /// </summary>
        /// <param name="name">Name of the property.</param>
        /// <param name="value">Property value.</param>
        /// <param name="parsingContext">Parser context.</param>
        public void ParseAndAddProperty(string name, string value, ParsingContext parsingContext)
        {
            if (propertiesRegistry == null)
            {
                throw new InvalidOperationException("propertiesRegistry == null");
            }

            if (propertiesRegistry.HasProperty(name))
            {
                // property exists, deal with it
                IProperty property = propertiesRegistry.GetProperty(name);

                if (property.Descriptor.HasTypeHandler)
                {
                    // Stored under the descriptor id, so the short and full names of one property
                    // map to the same entry.
                    properties[property.Descriptor.Id] = property.Descriptor.TypeHandler.ParseValue(property.Descriptor.Id, value, parsingContext);
                }
                else
                {
                    var selfDescribingTypeNew = (ISelfDescribingType) Activator.CreateInstance(property.Descriptor.NativeType);
                    selfDescribingTypeNew.Parse(value, parsingContext);
                    properties[property.Descriptor.Id] = selfDescribingTypeNew;
                }
            }
            else
            {
                // we will allow usage of non-existent properties for rendering only 
                // since we anyway cannot do typed execution there
                string fullPropertyName = propertiesRegistry.GetFullPropertyName(name);
                // Unknown properties are kept as the raw string; Get<T> with a non-string type
                // will fail the cast on these.
                properties[fullPropertyName] = value;
            }
        }

        /// <summary>
        /// Sets a real property type using specified value.
        /// </summary>
        /// <param name="name">Name of the property.</param>
        /// <param name="value">Property value.</param>
        public void Set(string name, object value)
        {
            // Name must be a known property; there is no fallback for unknown names.
            IProperty property = propertiesRegistry.GetProperty(name);
            properties[property.Descriptor.Id] = value;
        }

        /// <summary>
        /// Creates a copy of this properties collection.
        /// </summary>
        /// <returns>
        /// A new object that is a copy of this instance.
        /// </returns>
        public object Clone()
        {
            var result = new RenderingPropertiesDictionary(propertiesRegistry);
            result.MergeWith(this);
            return result;
        }

        /// <summary>
        /// Returns non-string properties using shortId
        /// </summary>
        /// <typeparam name="T">Desired output type.</typeparam>
        /// <param name="propertyName">propertIe's name.</param>
        /// <returns>Propertie's value or null.</returns>
        public T Get<T>(string propertyName)
        {
            string name = propertiesRegistry.GetFullPropertyName(propertyName);

            if (properties.ContainsKey(name) == false)
            {
                // Without a local value, the setting's stored value is required.
                return propertiesRegistry.GetProperty(name).GetRequiredValue<T>();
            }
            // The cast is unchecked until run time, so a stored value of another type throws
            // InvalidCastException.
            return (T) properties[name];
        }

        /// <summary>
        /// Returns non-string properties using shortId
        /// </summary>
        /// <typeparam name="T">Desired output type.</typeparam>
        /// <param name="propertyName">propertIe's name.</param>
        /// <param name="defaultValue">Default value to return if property's value was not set.</param>
        /// <returns>Propertie's value or null.</returns>
        public T Get<T>(string propertyName, T defaultValue)
        {
            string name = propertiesRegistry.GetFullPropertyName(propertyName);

            if (properties.ContainsKey(name) == false)
            {
                IProperty prop = propertiesRegistry.GetProperty(name);
	            return prop.HasValue ? prop.GetRequiredValue<T>() : defaultValue;
            }
	        return (T) properties[name];
        }

        /// <summary>
        /// Merges this properties dictionary with the specified instance. Properties in this
        /// collection that have same Id as those coming from outside will be *overridden*.
        /// </summary>
        /// <param name="propertiesToMergeWith">Properties to merge with.</param>
        public void MergeWith(RenderingPropertiesDictionary propertiesToMergeWith)
        {
            MergeWith(propertiesToMergeWith.properties);
        }

        /// <summary>
        /// The incoming value wins on duplicate keys.
        /// </summary>
        private void MergeWith(IEnumerable<KeyValuePair<string, object>> propertiesToMergeWith)
        {
            foreach (KeyValuePair<string, object> property in propertiesToMergeWith)
            {
                properties[property.Key] = property.Value;
            }
        }
    }
}
