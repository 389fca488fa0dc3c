namespace Valtenor.Common.Props
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Container of typed property values described by an <see cref="IPropertiesSchema"/>.
    /// </summary>
    public interface IPropertiesBag : IProperties
    {
        /// <summary>
        /// Occurs when a property value changes (only in runtime mode).
        /// </summary>
        event EventHandler<PropertiesEventArgs> PropertyValueChanged;

        /// <summary>
        /// Gets the schema describing the properties.
        /// </summary>
        IPropertiesSchema Schema { get; }

        /// <summary>
        /// Switches the bag into runtime mode, where change events are fired.
        /// </summary>
        void EnterRuntimeMode();

        /// <summary>
        /// Enumerates the properties that have been instantiated.
        /// </summary>
        /// <returns>The properties.</returns>
        IEnumerable<IProperty> EnumeratePropertiesWithValues();

        /// <summary>
        /// Gets the value of a reference-typed property (or its default).
        /// </summary>
        T Get<T>(string propertyId) where T : class;

        /// <summary>
        /// Gets the value of a property, throwing when it has none.
        /// </summary>
        T GetRequired<T>(string propertyId);

        /// <summary>
        /// Gets the value of a value-typed property as nullable.
        /// </summary>
        T? Get2<T>(string propertyId) where T : struct;

        /// <summary>
        /// Gets the value of a value-typed property, or the given default.
        /// </summary>
        T Get2<T>(string propertyId, T defaultValue) where T : struct;

        /// <summary>
        /// Gets the property instance.
        /// </summary>
        IProperty GetProperty(string propertyId);

        /// <summary>
        /// Returns whether the property has a value (or a configured default).
        /// </summary>
        bool HasValue(string propertyId);

        /// <summary>
        /// Gets the untyped value of a property.
        /// </summary>
        object GetValue(string propertyId);

        /// <summary>
        /// Returns whether the schema declares the property.
        /// </summary>
        bool HasProperty(string propertyId);

        /// <summary>
        /// Sets the value of a property, converting it through the type handler.
        /// </summary>
        void SetValue(string propertyId, object value);
    }
}
