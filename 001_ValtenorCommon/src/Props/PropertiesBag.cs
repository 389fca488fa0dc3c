namespace Valtenor.Common.Props
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;

    /// <summary>
    /// Container for user properties.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class PropertiesBag : IPropertiesBag
    {
        /// <summary>
        /// The properties.
        /// </summary>
        private readonly IPropertiesSchema schema;

        /// <summary>
        /// The use strict type mode.
        /// </summary>
        private readonly bool useStrictTypeMode;

        /// <summary>
        /// The design mode.
        /// </summary>
        private bool designMode = true;

        /// <summary>
        /// The properties dictionary.
        /// </summary>
        private Dictionary<string,IProperty> propertiesDictionary = new Dictionary<string, IProperty>();

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertiesBag"/> class.
        /// </summary>
        /// <param name="schema">
        /// The schema.
        /// </param>
        /// <param name="useStrictTypeMode">
        /// Whether to use non-permissive type handling.
        /// </param>
        public PropertiesBag(IPropertiesSchema schema, bool useStrictTypeMode)
        {
            // Instances start in design mode, so no change events fire until EnterRuntimeMode is
            // called.
            this.schema = schema;
            this.useStrictTypeMode = useStrictTypeMode;
        }

        /// <summary>
        /// Occurs when [property value changed].
        /// </summary>
        public event EventHandler<PropertiesEventArgs> PropertyValueChanged;

        /// <summary>
        /// Gets the schema.
        /// </summary>
        /// <value>
        /// The schema.
        /// </value>
        public IPropertiesSchema Schema
        {
            get
            {
                return schema;
            }
        }

        /// <summary>
        /// Gets a value indicating whether [use strict type mode].
        /// </summary>
        /// <value>
        /// <c>true</c> if [use strict type mode]; otherwise, <c>false</c>.
        /// </value>
        public bool UseStrictTypeMode
        {
            get
            {
                return useStrictTypeMode;
            }
        }

        /// <summary>
        /// Transitions the bag into a state where PropertyChanged events start being fired whenever
        /// the property value is changed. This is irreversible.
        /// </summary>
        public void EnterRuntimeMode()
        {
            // Nothing sets designMode back to true, so once change events start they cannot be
            // switched off.
            this.designMode = false;
        }

        /// <summary>
        /// Enumerates the properties with values.
        /// </summary>
        /// <returns>
        /// The properties with values enumerated.
        /// </returns>
        public IEnumerable<IProperty> EnumeratePropertiesWithValues()
        {
            // A snapshot list is returned so callers can enumerate it without holding the lock. It
            // holds only properties instantiated by SetValue or GetProperty, not schema properties
            // that fall back to their defaults.
            lock (this.propertiesDictionary)
            {
                return new List<IProperty>(this.propertiesDictionary.Values);
            }
        }

        [SuppressMessage("Valtenor.CodeStyle.Esthetics", "BRCODESTYLE008:The method should not be generic because the type is already known.", Justification = "The call cannot be made to work without the T as the constraint.")]
        public T Get<T>(string propertyId)
            where T : class
        {
            // The descriptor is resolved before the lock, so an unknown id fails in the schema
            // lookup before any dictionary access.
            IPropertyDescriptor descriptor = this.schema.GetPropertyDescriptor(propertyId);

            lock (this.propertiesDictionary)
            {
                // we can always return the default value..
                if (!this.HasPropertyInstantiated(propertyId))
                {
                    object value;
                    // When nothing is instantiated, the external store is tried first and the
                    // descriptor default second. A value type stored as the default makes the cast
                    // to T throw InvalidCastException.
                    if (this.TryGetValueFromExternalStore(propertyId, out value))
                    {
                        return (T)value;
                    }

                    return (T)descriptor.DefaultValue;
                }

                // Once instantiated, the property applies its own strict or permissive conversion
                // instead of a plain cast.
                return this.propertiesDictionary[propertyId].GetValue<T>();
            }
        }

        [SuppressMessage("Valtenor.CodeStyle.Esthetics", "BRCODESTYLE008:The method should not be generic because the type is already known.", Justification = "The call cannot be made to work without the T as the constraint.")]
        public T GetRequired<T>(string propertyId)
        {
            IPropertyDescriptor descriptor = this.schema.GetPropertyDescriptor(propertyId);

            lock (this.propertiesDictionary)
            {
                // we can always return the default value..
                if (!this.HasPropertyInstantiated(propertyId))
                {
                    object value;
                    if (this.TryGetValueFromExternalStore(propertyId, out value))
                    {
                        return (T)value;
                    }

                    // Unlike Get, a missing value with no configured default throws instead of
                    // returning null; a configured null default is still returned.
                    if (!descriptor.IsDefaultValueConfigured)
                    {
                        throw new KeyNotFoundException(string.Format(CultureInfo.InvariantCulture, "Property '{0}' does not have a value.", propertyId));
                    }

                    return (T)descriptor.DefaultValue;
                }

                return this.propertiesDictionary[propertyId].GetRequiredValue<T>();
            }
        }

        [SuppressMessage("Valtenor.CodeStyle.Esthetics", "BRCODESTYLE008:The method should not be generic because the type is already known.", Justification = "The call cannot be made to work without the T as the constraint.")]
        public T? Get2<T>(string propertyId)
            where T : struct
        {
            IPropertyDescriptor descriptor = this.schema.GetPropertyDescriptor(propertyId);

            lock (this.propertiesDictionary)
            {
                // we can always return the default value..
                if (!this.HasPropertyInstantiated(propertyId))
                {
                    object value;
                    if (this.TryGetValueFromExternalStore(propertyId, out value))
                    {
                        // A boxed T unboxes directly to T?, and a null default gives an empty
                        // nullable.
                        return (T?)value;
                    }

                    return (T?)descriptor.DefaultValue;
                }

                return this.propertiesDictionary[propertyId].GetNullableValue<T>();
            }
        }

        [SuppressMessage("Valtenor.CodeStyle.Esthetics", "BRCODESTYLE008:The method should not be generic because the type is already known.", Justification = "The call cannot be made to work without the T as the constraint.")]
        public T Get2<T>(string propertyId, T defaultValue)
            where T : struct
        {
            // This call only makes an unknown id fail; the descriptor default is ignored here, and
            // the caller's defaultValue is used instead.
            this.schema.GetPropertyDescriptor(propertyId);

            lock (this.propertiesDictionary)
            {
                // we can always return the default value..
                if (!this.HasPropertyInstantiated(propertyId))
                {
                    object value;
                    if (this.TryGetValueFromExternalStore(propertyId, out value))
                    {
                        return (T)value;
                    }

                    return defaultValue;
                }

                return this.propertiesDictionary[propertyId].GetNullableValue(defaultValue);
            }
        }

        /// <summary>
        /// Gets the property instance.
        /// </summary>
        /// <param name="propertyId">
        /// The property id.
        /// </param>
        /// <returns>
        /// The property instance.
        /// </returns>
        public IProperty GetProperty(string propertyId)
        {
            lock (this.propertiesDictionary)
            {
                // The check runs against the schema, not the dictionary, so any declared property
                // can be created on demand.
                if (!this.HasProperty(propertyId))
                {
                    throw new KeyNotFoundException(string.Format(CultureInfo.InvariantCulture, "Property '{0}' does not exist.", propertyId));
                }

                if (!this.propertiesDictionary.ContainsKey(propertyId))
                {
                    // Reading a property through this accessor creates and stores it, so it then
                    // shows up in EnumeratePropertiesWithValues.
                    return this.FillPropertyIntoDictionary(propertyId);
                }

                return this.propertiesDictionary[propertyId];
            }
        }

        /// <summary>
        /// Returns whether the specified property has a non-null value.
        /// </summary>
        /// <param name="propertyId">
        /// propertyId .
        /// </param>
        /// <returns>
        /// <c>true</c> if this instance has value the specified id; otherwise, <c>false</c>.
        /// </returns>
        public bool HasValue(string propertyId)
        {
            IPropertyDescriptor descriptor = this.schema.GetPropertyDescriptor(propertyId);

            lock (this.propertiesDictionary)
            {
                // An instantiated property always counts as having a value, even when it holds
                // null and has no configured default.
                if (!this.propertiesDictionary.ContainsKey(propertyId))
                {
                    object value;
                    if (this.TryGetValueFromExternalStore(propertyId, out value))
                    {
                        return true;
                    }

                    if (!descriptor.IsDefaultValueConfigured)
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <param name="propertyId">
        /// The property id.
        /// </param>
        /// <returns>
        /// If property value is <c>null</c> and the <see cref="IPropertyDescriptor">descriptor</see> has the
        /// <see cref="IPropertyDescriptor.IsDefaultValueConfigured">default value configured</see>,
        /// the <see cref="IPropertyDescriptor.DefaultValue">default value</see> of the property is returned
        /// otherwise <c>null</c>.
        /// </returns>
        public virtual object GetValue(string propertyId)
        {
            IPropertyDescriptor descriptor = this.schema.GetPropertyDescriptor(propertyId);

            lock (this.propertiesDictionary)
            {
                // try to get it from dictionary first
                if (!this.propertiesDictionary.ContainsKey(propertyId))
                {
                    // now try to get it from the external store
                    object value;
                    if (this.TryGetValueFromExternalStore(propertyId, out value))
                    {
                        return value;
                    }

                    // A missing value with no configured default returns null; this matches Get,
                    // not GetRequired.
                    if (!descriptor.IsDefaultValueConfigured)
                    {
                        return null;
                    }

                    return descriptor.DefaultValue;
                }

                return this.propertiesDictionary[propertyId].Value;
            }
        }

        /// <summary>
        /// Whether the bag has the specified property.
        /// </summary>
        /// <param name="propertyId">The property.</param>
        /// <returns><value>True</value> if the schema has the specified property, otherwise
        /// <value>false</value>.</returns>
        public bool HasProperty(string propertyId)
        {
            lock (this.propertiesDictionary)
            {
                // The lock is not needed for the schema lookup, but it keeps this call ordered
                // with bag mutations.
                return this.schema.HasProperty(propertyId);
            }
        }

        /// <summary>
        /// Notifies the property value has been changed.
        /// </summary>
        /// <param name="propertyId">The property identifier.</param>
        /// <param name="propertyValue">The property value.</param>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "propertyValue")]
        public void NotifyPropertyValueChanged(string propertyId, object propertyValue)
        {
            // check if we're not in design mode, in that mode properties
            // should not be firing the changed events
            if (!this.designMode)
            {
                // Only one id is reported per change, and the new value passed in is not forwarded
                // to listeners.
                this.OnPropertyValueChanged(new PropertiesEventArgs(this, new[] { propertyId }));
            }
        }

        /// <summary>
        /// Sets the value.
        /// </summary>
        /// <param name="propertyId">
        /// The property id.
        /// </param>
        /// <param name="value">
        /// The value.
        /// </param>
        /// <exception cref="KeyNotFoundException">Thrown when the property with id does not exist.</exception>
        /// <exception cref="ArgumentException">Thrown when the type does not match.</exception>
        [SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily")]
        public void SetValue(string propertyId, object value)
        {
            lock (this.propertiesDictionary)
            {
                IProperty property;
                if (!this.propertiesDictionary.ContainsKey(propertyId))
                {
                    // An unknown id makes the schema lookup fail here. A new property may first
                    // receive a value from the external store, which can raise a change event
                    // before the requested value is assigned.
                    property = this.FillPropertyIntoDictionary(propertyId);
                }
                else
                {
                    property = this.propertiesDictionary[propertyId];
                }

                if (value != null)
                {
                    try
                    {
                        if (property.Descriptor.HasTypeHandler)
                        {
                            ITypeHandler typeHandler = property.Descriptor.TypeHandler;
                            // Values the handler already treats as native are stored unchanged, so
                            // nothing normalizes them, e.g. any IDictionary<string,string>
                            // implementation is kept as given.
                            if (!typeHandler.IsNativeValueType(value.GetType()))
                            {
                                value = property.Descriptor.TypeHandler.ConvertFrom(propertyId, value);
                            }
                        }
                        else
                        {
                            // Without a handler the type must match exactly; a subclass or boxed
                            // compatible type is rejected unless the value is a string.
                            if (value.GetType() != property.Descriptor.NativeType)
                            {
                                // Try to map the value to a self-describing type
                                if (value is string)
                                {
                                    ISelfDescribingType selfDescribingValue;
                                    // The native type needs a public parameterless constructor and
                                    // must implement ISelfDescribingType, otherwise this throws an
                                    // exception that the catches below do not wrap.
                                    selfDescribingValue = (ISelfDescribingType)Activator.CreateInstance(property.Descriptor.NativeType);
                                    selfDescribingValue.Parse((string)value);
                                    value = selfDescribingValue;
                                }
                                else
                                {
                                    throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Cannot convert value of type {0} to type {1} for property '{2}', there are no converters for this sort of conversion.", value.GetType().FullName, property.Descriptor.NativeType.FullName, propertyId));
                                }
                            }
                        }
                    }
                    catch (FormatException e)
                    {
                        throw new ArgumentException("Cannot convert the value", e);
                    }
                    catch (NotSupportedException e)
                    {
                        throw new ArgumentException("Cannot convert the value", e);
                    }
                }

                // Null skips conversion and clears the stored value, so later reads fall back to
                // the descriptor default. The property raises a change event only if the value
                // actually differs.
                property.Value = value;
            }
        }

        /// <summary>
        /// Gets the properties dictionary.
        /// </summary>
        /// <value>
        /// The properties dictionary.
        /// </value>
        protected Dictionary<string, IProperty> PropertiesDictionary
        {
            get { return this.propertiesDictionary; }
        }

        /// <summary>
        /// Raises the <see cref="E:PropertyValueChanged" /> event.
        /// </summary>
        /// <param name="e">The <see cref="Valtenor.Common.Props.PropertiesEventArgs"/> instance
        /// containing the event data.</param>
        protected virtual void OnPropertyValueChanged(PropertiesEventArgs e)
        {
            // The handler is read twice, so a subscriber removed between the check and the call on
            // another thread can cause a NullReferenceException.
            if (this.PropertyValueChanged != null)
            {
                this.PropertyValueChanged(this, e);
            }
        }

        /// <summary>
        /// Tries the get value from external store.
        /// </summary>
        /// <param name="propertyId">The property id.</param>
        /// <param name="value">The value.</param>
        /// <returns>If returns <c>false</c>, caller shouldn't rely on value set.</returns>
        [SuppressMessage("Microsoft.Design", "CA1007:UseGenericsWhereAppropriate")]
        protected virtual bool TryGetValueFromExternalStore(string propertyId, out object value)
        {
            // The base bag has no external store; subclasses override this, and it is called while
            // the bag lock is held.
            value = null;
            return false;
        }

        /// <summary>
        /// Adds the property into the dictionary and fills it in with the value, if it
        /// can find it.
        /// </summary>
        /// <param name="propertyId">The id of the property.</param>
        /// <returns>The new empty property.</returns>
        private IProperty FillPropertyIntoDictionary(string propertyId)
        {
            IProperty property = new Property(this.schema.GetPropertyDescriptor(propertyId), this);
            // The property is added before the store lookup, so an exception from the store leaves
            // an empty property registered.
            this.propertiesDictionary.Add(propertyId, property);

            // try to get it from the external store, and add it
            object value;
            if (this.TryGetValueFromExternalStore(propertyId, out value))
            {
                property.Value = value;
            }

            return property;
        }

        /// <summary>
        /// Checks if a property specified by the id has been instantiated yet.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <returns><c>True</c> if the property has been instantiated, <c>false</c> otherwise.</returns>
        private bool HasPropertyInstantiated(string id)
        {
            return this.propertiesDictionary.ContainsKey(id);
        }
    }
}
