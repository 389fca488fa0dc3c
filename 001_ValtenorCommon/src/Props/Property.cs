namespace Valtenor.Common.Props
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;

    /// <summary>
    /// The property.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "Property")]
    public class Property : IProperty
    {
        /// <summary>
        /// The descriptor.
        /// </summary>
        private readonly IPropertyDescriptor descriptor;

        /// <summary>
        /// The owner.
        /// </summary>
        private readonly IProperties owner;

        /// <summary>
        /// Holds the actual value for the property.
        /// </summary>
        private object value;

        /// <summary>
        /// Initializes a new instance of the <see cref="Property"/> class.
        /// </summary>
        /// <param name="descriptor">
        /// The descriptor.
        /// </param>
        /// <param name="owner">
        /// The owner.
        /// </param>
        public Property(IPropertyDescriptor descriptor, IProperties owner)
        {
            // Property reports every value change back to owner and asks it for strict-mode rules,
            // so owner must not be null.
            this.descriptor = descriptor;
            this.owner = owner;
        }

        /// <summary>
        /// Gets the descriptor of the property.
        /// </summary>
        public IPropertyDescriptor Descriptor
        {
            get
            {
                return this.descriptor;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this property has a value, note that
        /// it might have a value if it was
        /// <see cref="IPropertyDescriptor.IsDefaultValueConfigured">configured to</see>.
        /// </summary>
        public bool HasValue
        {
            // A configured default counts as a value even when that default is null.
            get { return this.value != null || this.descriptor.IsDefaultValueConfigured; }
        }

        /// <summary>
        /// Gets or sets the property value.
        /// </summary>
        /// <value>
        /// The property value.
        /// </value>
        [SuppressMessage("Microsoft.Naming", "CA1721:PropertyNamesShouldNotMatchGetMethods")]
        public object Value
        {
            get
            {
                // return whatever has been set previously
                if (this.value != null)
                {
                    return this.value;
                }

                // return the default value if it exists..
                return this.descriptor.DefaultValue;
            }

            set
            {
                // Equal values are ignored, so assigning the same value twice raises at most one
                // notification. Value equality is used, e.g. a boxed 5 replacing another boxed 5
                // raises nothing.
                if (!object.Equals(this.value, value))
                {
                    this.value = value;
                    this.owner.NotifyPropertyValueChanged(this.descriptor.Id, value);
                }
            }
        }

        /// <summary>
        /// Gets the value if it has been specified. It can throw an <see cref="ArgumentException"/> in
        /// strict type mode or the normal <see cref="InvalidCastException"/> in case there is a problem
        /// with the type conversion.
        /// </summary>
        /// <typeparam name="T">The type is the value type of the property.</typeparam>
        /// <returns>
        /// <c>Null</c> if the value is not set and the descritor doesn't have a default
        /// value configured otherwise the requested typed value.
        /// </returns>
        public T? GetNullableValue<T>() where T : struct
        {
            if (this.Value == null)
            {
                return null;
            }

            // Strict mode accepts only an exact boxed T; permissive mode tries Convert.ChangeType,
            // e.g. a stored "42" read as int gives 42.
            if (this.owner.UseStrictTypeMode)
            {
                return CastToTypeIfPossibleOtherwiseFail<T>(this.Value, "value");
            }
            else
            {
                return CastToType<T>(this.Value);
            }
        }

        /// <summary>
        /// Gets the value, or returns the passed in default value.
        /// </summary>
        /// <typeparam name="T">The type of the value (native).</typeparam>
        /// <param name="defaultValue">The default value.</param>
        /// <returns>Returns the value, or if not set, the passed <c>defaultValue</c>.</returns>
        public T GetNullableValue<T>(T defaultValue) where T : struct
        {
            // A null value with no default gives defaultValue; a conversion failure still throws
            // instead of falling back.
            T? value = this.GetNullableValue<T>();
            if (value.HasValue)
            {
                return value.Value;
            }

            return defaultValue;
        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <typeparam name="T">The typ of the value.</typeparam>
        /// <returns>
        /// The value.
        /// </returns>
        [SuppressMessage("Valtenor.CodeStyle.Esthetics", "BRCODESTYLE008:The method should not be generic because the type is already known.", Justification = "The call cannot be made to work without the T as the constraint.")]
        public T GetValue<T>() where T : class
        {
            // Value includes the descriptor default, so null here means neither a stored value nor
            // a non-null default exists.
            if (this.Value == null)
            {
                // do not try anything here, just return null
                return null;
            }

            // check if casting is ok
            if (!(this.Value is T))
            {
                // if we're in permissive mode, let's try the generic conversion
                if (this.owner.UseStrictTypeMode)
                {
                    throw new ArgumentException(
                        string.Format(
                            CultureInfo.InvariantCulture,
                            "The value '{0}' (type '{1}') of property '{2}' cannot be cast to requested type '{3}'",
                            this.Value,
                            this.Value.GetType().FullName,
                            this.descriptor.Id,
                            typeof(T).FullName));
                }

                // Convert.ChangeType needs an IConvertible source, so most class targets other
                // than string throw InvalidCastException.
                return (T)Convert.ChangeType(this.Value, typeof(T), CultureInfo.InvariantCulture);
            }

            return (T)this.Value;
        }

        /// <summary>
        /// Gets the required value.
        /// </summary>
        /// <typeparam name="T">The native type of the value.</typeparam>
        /// <returns>
        /// If the value hasn't been set, throws an exception. Otherwise returns the
        /// native, mapped value.
        /// </returns>
        [SuppressMessage("Valtenor.CodeStyle.Esthetics", "BRCODESTYLE008:The method should not be generic because the type is already known.", Justification = "The call cannot be made to work without the T as the constraint.")]
        public T GetRequiredValue<T>()
        {
            object propertyValue = this.Value;
            if (propertyValue == null)
            {
                // A configured null default is returned as default(T) for value types, i.e. null
                // for classes and a cast failure for non-nullable structs.
                if (!this.descriptor.IsDefaultValueConfigured)
                {
                    throw new ArgumentException(
                        string.Format(
                            CultureInfo.InvariantCulture,
                            "The property {0} does not have a value.",
                            this.descriptor.Id));
                }
                else
                {
                    return (T)propertyValue;
                }
            }
            else
            {
                if (!(propertyValue is T))
                {
                    // if we're in permissive mode, let's try the generic conversion
                    if (this.owner.UseStrictTypeMode)
                    {
                        throw new ArgumentException(
                            string.Format(
                                CultureInfo.InvariantCulture,
                                "The value '{0}' (type '{1}') of property '{2}' cannot be cast to requested type '{3}'",
                                propertyValue,
                                propertyValue.GetType().FullName,
                                this.descriptor.Id,
                                typeof(T).FullName));
                    }

                    return (T)Convert.ChangeType(propertyValue, typeof(T), CultureInfo.InvariantCulture);
                }

                return (T)propertyValue;
            }
        }

        [SuppressMessage("Valtenor.CodeStyle.Esthetics", "BRCODESTYLE008:The method should not be generic because casting is preformed within.", Justification = "No reason really.")]
        private static T? CastToType<T>(object valueToCast)
            where T : struct
        {
            if (!(valueToCast is T))
            {
                // Uses the invariant culture, so "1.5" reads as 1.5 whatever the thread culture
                // is; a non-IConvertible source throws InvalidCastException.
                return (T)Convert.ChangeType(valueToCast, typeof(T), CultureInfo.InvariantCulture);
            }

            return (T)valueToCast;
        }

        [SuppressMessage("Valtenor.CodeStyle.Esthetics", "BRCODESTYLE008:The method should not be generic because casting is preformed within.", Justification = "No reason really.")]
        private T? CastToTypeIfPossibleOtherwiseFail<T>(object valueToCast, string valueName)
            where T : struct
        {
            if (!(valueToCast is T))
            {
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "The {4} '{0}' (type '{1}') of property '{2}' cannot be cast to requested type '{3}'", valueToCast, valueToCast.GetType().FullName, this.descriptor.Id, typeof(T).FullName, valueName));
            }

            return (T)valueToCast;
        }
    }
}
