using System.Collections.Generic;

namespace Deska.AutoGui.PropertyEditing
{
	/// <summary>
	/// The properties an editor presenter shows, in the order they were added.
	/// </summary>
	public class EditorDefinitionSchema
	{
		private readonly List<EditorProperty> properties = new List<EditorProperty>();

		public IEnumerable<EditorProperty> ListProperties()
		{
			return properties;
		}

		public void RegisterProperty(EditorProperty property)
		{
			properties.Add(property);
		}
	}
}
