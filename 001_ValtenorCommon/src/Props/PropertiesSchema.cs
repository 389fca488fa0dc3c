namespace Valtenor.Common.Props
{
    using System.Collections.Generic;
    using System.Globalization;

    /// <summary>
    /// Keeps the property descriptors by id.
    /// </summary>
    public class PropertiesSchema : IPropertiesSchema
    {
        private readonly ITypeHandlersRegistry typesRegistry;

        private readonly Dictionary<string, IPropertyDescriptor> descriptors = new Dictionary<string, IPropertyDescriptor>();

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertiesSchema"/> class.
        /// </summary>
        /// <param name="typesRegistry">The type handlers registry.</param>
        public PropertiesSchema(ITypeHandlersRegistry typesRegistry)
        {
            this.typesRegistry = typesRegistry;
        }

        /// <summary>
        /// Gets the type handlers registry.
        /// </summary>
        public ITypeHandlersRegistry TypesRegistry
        {
            get { return this.typesRegistry; }
        }

        /// <summary>
        /// Gets the descriptor of the property.
        /// </summary>
        /// <param name="propertyId">The property id.</param>
        /// <returns>The descriptor.</returns>
        /// <exception cref="KeyNotFoundException">The property is not declared.</exception>
        public IPropertyDescriptor GetPropertyDescriptor(string propertyId)
        {
            lock (this.descriptors)
            {
                IPropertyDescriptor descriptor;
                if (!this.descriptors.TryGetValue(propertyId, out descriptor))
                {
                    throw new KeyNotFoundException(string.Format(CultureInfo.InvariantCulture, "Property '{0}' does not exist.", propertyId));
                }

                return descriptor;
            }
        }

        /// <summary>
        /// Returns whether the property is declared.
        /// </summary>
        /// <param name="propertyId">The property id.</param>
        /// <returns>True if declared.</returns>
        public bool HasProperty(string propertyId)
        {
            lock (this.descriptors)
            {
                return this.descriptors.ContainsKey(propertyId);
            }
        }

        /// <summary>
        /// Declares a property; a later declaration of the same id replaces the earlier one.
        /// </summary>
        /// <param name="descriptor">The descriptor.</param>
        public void RegisterPropertyDescriptor(IPropertyDescriptor descriptor)
        {
            lock (this.descriptors)
            {
                this.descriptors[descriptor.Id] = descriptor;
            }
        }

        /// <summary>
        /// Lists the declared properties.
        /// </summary>
        /// <returns>A snapshot of the descriptors.</returns>
        public IEnumerable<IPropertyDescriptor> ListProperties()
        {
            lock (this.descriptors)
            {
                return new List<IPropertyDescriptor>(this.descriptors.Values);
            }
        }
    }
}
