using System.Collections.Generic;
using System.Globalization;
using Valtenor.Common.Props;

namespace Deska.AutoGui.PropertyEditing
{
	/// <summary>
	/// Fluent builder of an editor definition, following PropertiesSchemaBuilder: Add and AddEnum
	/// start a property, the modifiers that follow write its metadata, and UseCategory stamps the
	/// properties added after it.
	/// </summary>
	public class EditorDefinitionBuilder
	{
		private readonly EditorDefinitionSchema schema;
		private string currentCategory;
		private EditorProperty currentProperty;

		public EditorDefinitionBuilder(EditorDefinitionSchema schema)
		{
			this.schema = schema;
		}

		public EditorDefinitionBuilder UseCategory(string category)
		{
			currentCategory = category;
			return this;
		}

		public EditorDefinitionBuilder Add<T>(string propertyId)
		{
			return AddProperty(new EditorProperty(propertyId, typeof(T)));
		}

		/// <summary>
		/// Adds a string property whose value is picked from the given values.
		/// </summary>
		public EditorDefinitionBuilder AddEnum(string propertyId, IList<string> allowedValues)
		{
			return AddProperty(new EditorProperty(propertyId, allowedValues));
		}

		public EditorDefinitionBuilder AsReadOnly(bool readOnly)
		{
			// Stored as "True" or "False"; the grid compares it with "true" ignoring case.
			currentProperty[PropertyDescriptor.MetadataTagReadOnly] = readOnly.ToString(CultureInfo.InvariantCulture);
			return this;
		}

		public EditorDefinitionBuilder Description(string value)
		{
			currentProperty[PropertyDescriptor.MetadataTagDescription] = value;
			return this;
		}

		/// <summary>
		/// Closes the chain: a modifier called after it, without a new Add, fails.
		/// </summary>
		public void Finish()
		{
			currentProperty = null;
		}

		private EditorDefinitionBuilder AddProperty(EditorProperty property)
		{
			currentProperty = property;
			currentProperty[PropertyDescriptor.MetadataTagCategory] = currentCategory;
			schema.RegisterProperty(currentProperty);
			return this;
		}
	}
}
