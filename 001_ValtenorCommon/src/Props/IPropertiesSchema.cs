namespace Valtenor.Common.Props
{
    using System.Collections.Generic;

    /// <summary>
    /// Set of property descriptors, with the type handlers registry used to build them.
    /// </summary>
    public interface IPropertiesSchema
    {
        /// <summary>
        /// Gets the type handlers registry.
        /// </summary>
        ITypeHandlersRegistry TypesRegistry { get; }

        /// <summary>
        /// Gets the descriptor of a property; throws when unknown.
        /// </summary>
        IPropertyDescriptor GetPropertyDescriptor(string propertyId);

        /// <summary>
        /// Returns whether the property is declared.
        /// </summary>
        bool HasProperty(string propertyId);

        /// <summary>
        /// Declares a property.
        /// </summary>
        void RegisterPropertyDescriptor(IPropertyDescriptor descriptor);

        /// <summary>
        /// Lists the declared properties.
        /// </summary>
        IEnumerable<IPropertyDescriptor> ListProperties();
    }
}
