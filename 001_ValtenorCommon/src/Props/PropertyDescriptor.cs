namespace Valtenor.Common.Props
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// Property Descriptor.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "Property")]
    public class PropertyDescriptor : IPropertyDescriptor
    {
        /// <summary>
        /// Tag that stores category information.
        /// </summary>
        public const string MetadataTagCategory = "category";

        /// <summary>
        /// Tag that stores description.
        /// </summary>
        public const string MetadataTagDescription = "description";

        /// <summary>
        /// Tag that stores information about whether the property is hidden.
        /// </summary>
        public const string MetadataTagHidden = "hidden";

        /// <summary>
        /// Tag that stores information about whether the property is private
        /// (intended for internal use).
        /// </summary>
        public const string MetadataTagPrivate = "private";

        /// <summary>
        /// Tag that stores information about whether the property is read-only.
        /// </summary>
        public const string MetadataTagReadOnly = "readonly";

        /// <summary>
        /// Stores configured default value.
        /// </summary>
        private object configuredDefaultValue;

        /// <summary>
        /// Whether the default value has been configured.
        /// </summary>
        private bool isDefaultValueConfigured;

        /// <summary>
        /// Property ID.
        /// </summary>
        private string id;

        /// <summary>
        /// Whether the property is built in the API.
        /// </summary>
        private bool isBuiltIn;

        /// <summary>
        /// Native type.
        /// </summary>
        private readonly Type nativeType;

        /// <summary>
        /// Type handler.
        /// </summary>
        private ITypeHandler typeHandler;

        /// <summary>
        /// Stores metadata.
        /// </summary>
        private Dictionary<string, string> metadataDictionary = new Dictionary<string, string>();

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyDescriptor"/> class.
        /// </summary>
        /// <param name="id">The property ID.</param>
        /// <param name="nativeType">The native type.</param>
        /// <param name="typeHandler">The type handler.</param>
        /// <param name="isBuiltIn">If set to <c>true</c> the property is the part of the API.</param>
        public PropertyDescriptor(string id, Type nativeType, ITypeHandler typeHandler, bool isBuiltIn)
        {
            // Neither constructor checks its arguments, so a null id or native type only fails
            // later, when the descriptor is used.
            this.id = id;
            this.nativeType = nativeType;
            this.typeHandler = typeHandler;
            this.isBuiltIn = isBuiltIn;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyDescriptor"/> class.
        /// </summary>
        /// <param name="id">The ID.</param>
        /// <param name="nativeType">Type of the native.</param>
        /// <param name="isBuiltIn">if set to <c>true</c> the property is part of the API.</param>
        public PropertyDescriptor(string id, Type nativeType, bool isBuiltIn)
        {
            // Without a handler, HasTypeHandler is false and PropertiesBag.SetValue falls back to
            // exact native-type matching or self-describing string parsing.
            this.id = id;
            this.nativeType = nativeType;
            this.isBuiltIn = isBuiltIn;
        }

        /// <summary>
        /// Gets or sets the default value for when the property is null. If not set the null is
        /// returned instead.
        /// </summary>
        /// <value>The default value.</value>
        public object DefaultValue
        {
            get { return this.configuredDefaultValue; }

            // Any assignment, including null, marks the default as configured; a configured null
            // default still makes HasValue report true and lets GetRequired return null instead of
            // throwing.
            set
            {
                this.isDefaultValueConfigured = true;
                this.configuredDefaultValue = value;
            }
        }

        /// <summary>
        /// Gets the ID of the property.
        /// </summary>
        /// <value>A <see cref="string"/> specifying the property id.</value>
        public string Id
        {
            get { return this.id; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is built in the API.
        /// </summary>
        /// <value>
        ///     <c>true</c> if this instance is built in the API; otherwise, <c>false</c>.
        /// </value>
        public bool IsBuiltIn
        {
            get { return this.isBuiltIn; }
        }

        /// <summary>
        /// Gets a value indicating whether the default value has been configured.
        /// </summary>
        /// <value>
        ///     <c>true</c> if this instance is default value configured;
        ///     otherwise, <c>false</c>.
        /// </value>
        public bool IsDefaultValueConfigured
        {
            get { return this.isDefaultValueConfigured; }
        }

        /// <summary>
        /// Gets the native type for this property.
        /// </summary>
        /// <value>The native type.</value>
        public Type NativeType
        {
            get { return this.nativeType; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance has the type
        /// handler.
        /// </summary>
        /// <value>
        ///     <see langword="true"/> if this instance has the type handler; otherwise,
        ///     <see langword="false"/>.
        /// </value>
        public bool HasTypeHandler
        {
            // This check picks the conversion path in PropertiesBag.SetValue: handler conversion
            // when true, exact native-type matching when false.
            get { return this.typeHandler != null; }
        }

        /// <summary>
        /// Gets the metadata dictionary.
        /// </summary>
        /// <value>The metadata dictionary.</value>
        public IDictionary<string, string> MetadataDictionary
        {
            get
            {
                // The live dictionary is returned, not a copy, so callers can add or remove
                // metadata directly and bypass the indexer's null-removal rule.
                return this.metadataDictionary;
            }
        }

        /// <summary>
        /// Gets the type handler that is associated with the associated type of this property.
        /// </summary>
        /// <value>The type handler.</value>
        public ITypeHandler TypeHandler
        {
            get { return this.typeHandler; }
        }

        /// <summary>
        /// Determines whether this instance has metadata with the specified
        /// id name.
        /// </summary>
        /// <param name="metadataId">The metadata id.</param>
        /// <returns>
        /// <see langword="true"/> if this instance has such metadata; otherwise, <see langword="false"/>.
        /// </returns>
        public bool HasMetadata(string metadataId)
        {
            return this.metadataDictionary.ContainsKey(metadataId);
        }

        /// <summary>
        /// Gets the <c>string</c> metadata with the specified name.
        /// </summary>
        /// <value>The metadata string value if present or <see langword="null"/>.</value>
        public string this[string metadataId]
        {
            get
            {
                // A missing tag reads as null, the same result as a removed tag, so callers cannot
                // tell "never set" apart from "cleared".
                if (this.metadataDictionary.ContainsKey(metadataId))
                {
                    return this.metadataDictionary[metadataId];
                }

                return null;
            }

            set
            {
                // Assigning null removes the tag rather than storing null, so the dictionary never
                // holds null values and HasMetadata stays accurate.
                if (value == null)
                {
                    this.metadataDictionary.Remove(metadataId);
                    return;
                }

                this.metadataDictionary[metadataId] = value;
            }
        }
    }
}
