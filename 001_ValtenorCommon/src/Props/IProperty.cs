namespace Valtenor.Common.Props
{
    /// <summary>
    /// A property value together with its descriptor.
    /// </summary>
    public interface IProperty
    {
        /// <summary>
        /// Gets the descriptor of the property.
        /// </summary>
        IPropertyDescriptor Descriptor { get; }

        /// <summary>
        /// Gets a value indicating whether the property has a value or a configured default.
        /// </summary>
        bool HasValue { get; }

        /// <summary>
        /// Gets or sets the value (the default when not set).
        /// </summary>
        object Value { get; set; }

        /// <summary>
        /// Gets the value as a reference type.
        /// </summary>
        T GetValue<T>() where T : class;

        /// <summary>
        /// Gets the value, throwing when it has none.
        /// </summary>
        T GetRequiredValue<T>();

        /// <summary>
        /// Gets the value as a nullable value type.
        /// </summary>
        T? GetNullableValue<T>() where T : struct;

        /// <summary>
        /// Gets the value, or the given default.
        /// </summary>
        T GetNullableValue<T>(T defaultValue) where T : struct;
    }
}
