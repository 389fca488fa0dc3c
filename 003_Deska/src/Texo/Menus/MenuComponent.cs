/*
 * Abstract node of a toolkit-neutral menu tree. Text is fixed at construction, while description,
 * disabled, icon, hidden and tag are set afterwards. Each subclass defines how RemoveChildren
 * clears what lies below it.
 */
namespace Deska.Texo.Menus
{
	public abstract class MenuComponent
	{
		private readonly string text;

		#region Constructors
		protected MenuComponent(string text)
		{
			this.text = text;
		}
		#endregion

		#region Properties
		public string Text
		{
			get { return text; }
		}

		public string Description { get; set; }

		public bool Disabled { get; set; }

		public string Icon { get; set; }

		public bool Hidden { get; set; }

		public string Tag { get; set; }
		#endregion

		#region Methods To Be Implemented By Inheritors
		public abstract void RemoveChildren();
		#endregion
	}
}
