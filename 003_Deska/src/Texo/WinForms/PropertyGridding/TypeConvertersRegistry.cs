/*
 * Maps a property type to one converter instance, created once at registration and shared by every
 * later lookup.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Deska.Texo.WinForms.PropertyGridding
{
    public class TypeConvertersRegistry : ITypeConvertersRegistry
    {
        #region Fields

        private Dictionary<Type, TypeConverter> converters = new Dictionary<Type, TypeConverter>();

        #endregion

        #region Methods

        public TypeConverter GetTypeConverterFor(Type type)
        {
            // An unregistered type throws KeyNotFoundException, so callers check
            // HasTypeConverterFor first, as EditorDefinitionPropertyDescriptor does.
            return converters[type];
        }

        public bool HasTypeConverterFor(Type type)
        {
            return converters.ContainsKey(type);
        }

        public void RegisterTypeConverter<TType, TConverter>() where TConverter : TypeConverter, new()
        {
            // Registering the same TType twice throws ArgumentException. Lookups match the exact
            // type only, not base types.
            converters.Add(typeof(TType), new TConverter());
        }

        #endregion
    }
}
