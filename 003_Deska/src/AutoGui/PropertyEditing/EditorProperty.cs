using System;
using System.Collections;
using Valtenor.Common.Props;

namespace Deska.AutoGui.PropertyEditing
{
	/// <summary>
	/// One property shown by a property editor: a settings property descriptor (id, value type and
	/// metadata such as "category", "description", "readonly" and "hidden") plus, for enumerations,
	/// the values the user may pick from.
	/// </summary>
	public class EditorProperty : PropertyDescriptor
	{
		private readonly IEnumerable allowedValues;

		public EditorProperty(string id, Type type)
			: base(id, type, true)
		{
		}

		/// <summary>
		/// An enumeration property holds one of the allowed values, as a string.
		/// </summary>
		public EditorProperty(string id, IEnumerable allowedValues)
			: base(id, typeof(string), true)
		{
			this.allowedValues = allowedValues;
		}

		public Type Type
		{
			get { return NativeType; }
		}

		public bool IsEnumeration
		{
			get { return allowedValues != null; }
		}

		/// <summary>
		/// Null unless the property is an enumeration.
		/// </summary>
		public IEnumerable AllowedValues
		{
			get { return allowedValues; }
		}
	}
}
