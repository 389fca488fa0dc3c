namespace Valtenor.Common.Props
{
    using System;

    /// <summary>
    /// Describes a property: its id, native type, type handler, default value and metadata.
    /// </summary>
    public interface IPropertyDescriptor
    {
        /// <summary>
        /// Gets or sets the default value.
        /// </summary>
        object DefaultValue { get; set; }

        /// <summary>
        /// Gets the property id.
        /// </summary>
        string Id { get; }

        /// <summary>
        /// Gets a value indicating whether the property is part of the API.
        /// </summary>
        bool IsBuiltIn { get; }

        /// <summary>
        /// Gets a value indicating whether a default value has been configured.
        /// </summary>
        bool IsDefaultValueConfigured { get; }

        /// <summary>
        /// Gets the native type of the values.
        /// </summary>
        Type NativeType { get; }

        /// <summary>
        /// Gets a value indicating whether a type handler is associated.
        /// </summary>
        bool HasTypeHandler { get; }

        /// <summary>
        /// Gets the type handler.
        /// </summary>
        ITypeHandler TypeHandler { get; }

        /// <summary>
        /// Gets or sets a metadata tag (null removes it).
        /// </summary>
        /// <param name="metadataId">The tag name.</param>
        string this[string metadataId] { get; set; }

        /// <summary>
        /// Returns whether the metadata tag is present.
        /// </summary>
        bool HasMetadata(string metadataId);
    }
}
