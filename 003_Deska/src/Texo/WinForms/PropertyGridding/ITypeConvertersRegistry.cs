/*
 * Maps types to TypeConverter instances. RegisterTypeConverter pairs a type with a converter class
 * that has a parameterless constructor, and the lookup methods test for or fetch a converter by
 * Type.
 */
namespace Deska.Texo.WinForms.PropertyGridding
{
	using System;
	using System.ComponentModel;

	public interface ITypeConvertersRegistry
	{
		TypeConverter GetTypeConverterFor(Type type);

		bool HasTypeConverterFor(Type type);

		void RegisterTypeConverter<TType, TConverter>() where TConverter : TypeConverter, new();
	}
}
