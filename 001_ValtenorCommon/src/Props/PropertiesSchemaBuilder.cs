/*
 * Builds property descriptors through a fluent chain and registers them in the schema given to the
 * constructor. Each Add call creates a descriptor, stamps it with the category last set by
 * UseCategory, registers it, and makes it the current property. The modifiers that follow
 * (ReadOnly, Hidden, Default, Meta and so on) write metadata or a default onto that current
 * descriptor, so they must come after an Add. A modifier called before any Add dereferences a null
 * descriptor. Finish and Dispose only end the chain.
 */
#region Using Directives

using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

#endregion

namespace Valtenor.Common.Props
{
    public class PropertiesSchemaBuilder : IDisposable
    {
        /// <summary>
        /// Starts null, so properties added before any UseCategory call get a null "category"
        /// entry.
        /// </summary>
        private string currentCategory;
        /// <summary>
        /// Replaced on every Add, so modifiers only ever affect the most recently added property.
        /// </summary>
        private IPropertyDescriptor currentProperty;
        private bool disposed;
        private readonly IPropertiesSchema schema;

        public PropertiesSchemaBuilder(IPropertiesSchema schema)
        {
            this.schema = schema;
        }

        public IPropertiesSchema Schema
        {
            get
            {
                return schema;
            }
        }

        public PropertiesSchemaBuilder Add<T>(string propertyId)
        {
            var type = typeof (T);
            // Self-describing types skip the handler lookup. Every other type needs a handler that
            // the schema's registry resolves from the value type.
            if (typeof (ISelfDescribingType).IsAssignableFrom(type))
            {
                currentProperty = new PropertyDescriptor(propertyId, type, true);
            }
            else
            {
                ITypeHandler typeHandler = schema.TypesRegistry.FindTypeHandlerBasedOnValueType(type);
                currentProperty = new PropertyDescriptor(propertyId, type, typeHandler, true);
            }
            currentProperty["category"] = currentCategory;
            schema.RegisterPropertyDescriptor(currentProperty);
            return this;
        }

        public PropertiesSchemaBuilder Add<T>(string propertyId, T defaultValue)
        {
            var type = typeof (T);
            if (typeof (ISelfDescribingType).IsAssignableFrom(type))
            {
                currentProperty = new PropertyDescriptor(propertyId, type, true);
            }
            else
            {
                ITypeHandler typeHandler = schema.TypesRegistry.FindTypeHandlerBasedOnValueType(type);
                currentProperty = new PropertyDescriptor(propertyId, type, typeHandler, true);
            }
            currentProperty["category"] = currentCategory;
            schema.RegisterPropertyDescriptor(currentProperty);
            // Gives the same result as calling the one-argument Add and then chaining Default.
            return Default(defaultValue);
        }

        public PropertiesSchemaBuilder AddOfType<TTypeHandler>(string propertyId, object defaultValue) where TTypeHandler : ITypeHandler
        {
            ITypeHandler typeHandler = schema.TypesRegistry.GetTypeHandlerInstance(typeof(TTypeHandler));
            // The value type is passed as null, so the property's handling comes only from the
            // handler instance that the registry returns for TTypeHandler.
            currentProperty = new PropertyDescriptor(propertyId, null, typeHandler, true);
            currentProperty["category"] = currentCategory;
            schema.RegisterPropertyDescriptor(currentProperty);
            return Default(defaultValue);
        }

        public PropertiesSchemaBuilder AddWithTypeInstance<TTypeHandler>(string propertyId, TTypeHandler typeHandlerInstance, object defaultValue) where TTypeHandler : ITypeHandler
        {
            // Works like AddOfType, but uses the caller's handler instance instead of asking the
            // registry for one.
            currentProperty = new PropertyDescriptor(propertyId, null, typeHandlerInstance, true);
            currentProperty["category"] = currentCategory;
            schema.RegisterPropertyDescriptor(currentProperty);
            return Default(defaultValue);
        }

        public PropertiesSchemaBuilder AsReadOnly(bool readOnly)
        {
            // Writes "True" or "False", while the ReadOnly property writes lowercase "true".
            currentProperty["readonly"] = readOnly.ToString(CultureInfo.InvariantCulture);
            return this;
        }

        /// <summary>
        /// Reading this getter has a side effect: merely accessing Hidden marks the current
        /// property.
        /// </summary>
        public PropertiesSchemaBuilder Hidden
        {
            get
            {
                currentProperty["hidden"] = "true";
                return this;
            }
        }

        public PropertiesSchemaBuilder Private
        {
            get
            {
                currentProperty["private"] = "true";
                return this;
            }
        }

        public PropertiesSchemaBuilder ReadOnly
        {
            get
            {
                currentProperty["readonly"] = "true";
                return this;
            }
        }

        public PropertiesSchemaBuilder Default(object value)
        {
            currentProperty.DefaultValue = value;
            return this;
        }

        public PropertiesSchemaBuilder Description(string value)
        {
            currentProperty["description"] = value;
            return this;
        }

        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        public void Finish()
        {
        }

        /// <summary>
        /// Meta and Tag both write through the same indexer, so a key set twice keeps the last
        /// value.
        /// </summary>
        public PropertiesSchemaBuilder Meta(string tagName, string tagValue)
        {
            currentProperty[tagName] = tagValue;
            return this;
        }

        public PropertiesSchemaBuilder Tag(string metadataKey, string metadataValue)
        {
            currentProperty[metadataKey] = metadataValue;
            return this;
        }

        /// <summary>
        /// Affects only later Add calls. Properties already added keep their category.
        /// </summary>
        public PropertiesSchemaBuilder UseCategory(string category)
        {
            currentCategory = category;
            return this;
        }

        #region Dispose

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only sets the flag, because this class holds nothing to release. Repeated calls do
        /// nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                disposed = true;
            }
        }

        #endregion
    }
}
