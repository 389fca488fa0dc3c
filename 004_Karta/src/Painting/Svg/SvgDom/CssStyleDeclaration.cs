using System.Collections.Generic;
using System.Globalization;

namespace Karta.Painting.Svg.SvgDom
{
	/// <summary>
	/// Style declaration as a name-to-value map; setting an existing name replaces its value, so
	/// names are never duplicated.
	/// </summary>
	public class CssStyleDeclaration : ICssStyleDeclaration
	{
		#region Properties

		/// <summary>
		/// Gets a value indicating whether this style declaration is empty.
		/// </summary>
		public bool IsEmpty
		{
			get { return properties.Count == 0; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Clears this style declaration.
		/// </summary>
		public void Clear()
		{
			properties.Clear();
		}

		/// <summary>
		/// Returns a deep clone of this style declaration.
		/// </summary>
		/// <returns>The clone of this style declaration.</returns>
		public object CloneDeep()
		{
			CssStyleDeclaration clone = new CssStyleDeclaration();

			foreach (KeyValuePair<string, string> property in properties)
				clone.properties.Add(property.Key, property.Value);

			return clone;
		}

		/// <summary>
		/// Gets the value of the specified style property.
		/// </summary>
		/// <param name="propertyName">The property name.</param>
		/// <returns>Style property value or null if the property is not set.</returns>
		public string GetProperty(string propertyName)
		{
			if (properties.ContainsKey(propertyName))
				return properties[propertyName];

			return null;
		}

		public bool HasProperty(string propertyName)
		{
			return properties.ContainsKey(propertyName);
		}

		/// <summary>
		/// Returns all the properties set in this style declaration.
		/// </summary>
		/// <returns>All the properties set in this style declaration.</returns>
		public IEnumerable<KeyValuePair<string, string>> EnumerateProperties()
		{
			return properties;
		}

		/// <summary>
		/// Returns the properties that the other style declaration has in common with this one.
		/// </summary>
		/// <param name="other">The other style declaration whose properties to test.</param>
		/// <returns>The properties that the other style declaration has in common with this one.</returns>
		public ICssStyleDeclaration IntersectWith(ICssStyleDeclaration other)
		{
			CssStyleDeclaration new_declaration = new CssStyleDeclaration();

			foreach (KeyValuePair<string, string> property in EnumerateProperties())
			{
				if (other.HasProperty(property.Key) && (other.GetProperty(property.Key) == property.Value))
					new_declaration.SetProperty(property.Key, property.Value);
			}

			return new_declaration;
		}

		/// <summary>
		/// Removes the specified style property.
		/// </summary>
		/// <param name="propertyName">The name of the property to remove.</param>
		public void RemoveProperty(string propertyName)
		{
			properties.Remove(propertyName);
		}

		/// <summary>
		/// Adds or sets the specified style property with the specified value.
		/// </summary>
		/// <param name="propertyName">The name of the property.</param>
		/// <param name="propertyValue">The value of the property.</param>
		public void SetProperty(string propertyName, string propertyValue)
		{
			properties[propertyName] = propertyValue;
		}

		/// <summary>
		/// Adds or sets the specified style property with the specified value.
		/// </summary>
		/// <param name="propertyName">The name of the property.</param>
		/// <param name="propertyValue">The value of the property.</param>
		/// <param name="valueFormat">The format of the specified value if the value is a floating point number.</param>
		public void SetProperty(string propertyName, double propertyValue, string valueFormat)
		{
			properties[propertyName] = propertyValue.ToString(valueFormat, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Adds or sets the specified style property with the specified value.
		/// </summary>
		/// <param name="propertyName">The name of the property.</param>
		/// <param name="propertyValue">The value of the property.</param>
		/// <param name="valueFormat">The format of the specified value if the value is a floating point number.</param>
		public void SetProperty(string propertyName, SvgLength propertyValue, string valueFormat)
		{
			properties[propertyName] = propertyValue.ToString(valueFormat);
		}

		#endregion

		private readonly Dictionary<string, string> properties = new Dictionary<string, string>();
	}
}
