using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Valtenor.Common.Parsing;
using Valtenor.Common.Props;

namespace Karta.RenderingRules
{
    public class RenderingPropertiesRegistry : IRenderingPropertiesRegistry
    {
        private readonly IUserSettings userSettings;

        /// <summary>
        /// Creates new instance of user-settings based rendering property registry.
        /// </summary>
        /// <param name="userSettings">User settings that will be used to store and lookup properties.</param>
        public RenderingPropertiesRegistry(IUserSettings userSettings)
        {
            this.userSettings = userSettings;
        }

        /// <summary>
        /// Gets the property with the specified name.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <returns>Property</returns>
        public IProperty GetProperty(string propertyName)
        {
            return userSettings.GetProperty(GetFullPropertyName(propertyName));
        }

        /// <summary>
        /// Gets the full property name, by qualifying the short property name.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <returns>Fully qualified property name.</returns>
        public string GetFullPropertyName(string propertyName)
        {
            // Any dot marks a name as already qualified, so "a.b" is returned as it is. Example:
            // "width" becomes "map.rendering.width".
            if (propertyName.Contains("."))
            {
                return propertyName;
            }
            return "map.rendering." + propertyName;
        }

        /// <summary>
        /// Determines whether user-settings registry has the specified rendering property.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <returns>
        /// <c>true</c> if the specified property name contains the property; otherwise, <c>false</c>.
        /// </returns>
        public bool HasProperty(string propertyName)
        {
            return userSettings.HasProperty(GetFullPropertyName(propertyName));
        }

        /// <summary>
        /// Returns all properties used for rendering.
        /// </summary>
        /// <returns>IEnumerable of IPropertyDescriptor</returns>
        public IEnumerable<IPropertyDescriptor> ListRenderingProperties()
        {
            // Only properties whose descriptor carries "rendering" metadata count as rendering
            // properties.
            return userSettings.Schema.ListProperties().AsQueryable().Where(d => d["rendering"] != null);
        }

        /// <summary>
        /// Validates the property.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="value">The value.</param>
        /// <param name="parsingContext">The parsing context.</param>
        /// <param name="usedLocally">if set to <c>true</c> is the property used locally.</param>
        /// <exception cref="T:System.FormatException"></exception>
        /// <exception cref="T:System.Collections.Generic.KeyNotFoundException"></exception>
        public void ValidateProperty(string name, string value, ParsingContext parsingContext, bool usedLocally)
        {
            // Checks are made in a fixed order: the property must be known, then tagged for
            // rendering, then not global when used locally, and last the value must parse. The
            // first failure throws.
            string fullPropertyName = GetFullPropertyName(name);

            if (userSettings.HasProperty(fullPropertyName))
            {
                IProperty property = userSettings.GetProperty(fullPropertyName);

                if (property.Descriptor.HasMetadata("rendering") == false)
                {
                    throw new FormatException(string.Format(CultureInfo.InvariantCulture, "The property '{0}' is not a rendering property and cannot be used in rendering rulesets.", name));
                }
                if (usedLocally && property.Descriptor["rendering"] == "global")
                {
                    throw new FormatException(string.Format(CultureInfo.InvariantCulture, "The property '{0}' is a global rendering property and cannot be used locally.", name));
                }

                if (property.Descriptor.HasTypeHandler)
                {
                    property.Descriptor.TypeHandler.ValidateValue(fullPropertyName, value, parsingContext);
                }
                else
                {
                    // Without a type handler, the native type must have a public parameterless
                    // constructor and implement ISelfDescribingType. Parsing a fresh instance is
                    // how the value gets checked.
                    var selfDescribingType = (ISelfDescribingType) Activator.CreateInstance(property.Descriptor.NativeType);
                    selfDescribingType.Parse(value, parsingContext);
                }
            }
            else
            {
                throw new KeyNotFoundException(string.Format(CultureInfo.InvariantCulture, "Unknown property '{0}', it will be ignored", fullPropertyName));
            }
        }
    }
}
