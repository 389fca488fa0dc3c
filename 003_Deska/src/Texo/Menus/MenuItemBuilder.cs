/*
 * Fluent builder for one MenuItem. Each setter changes the item and returns the builder for
 * chaining, and ToGroup returns the MenuGroupBuilder that created it.
 */
using System.Diagnostics.CodeAnalysis;

namespace Deska.Texo.Menus
{
	public class MenuItemBuilder
	{
		private readonly MenuGroupBuilder parentBuilder;

		private MenuItem menuItem;

		#region Constructors
		public MenuItemBuilder(MenuGroupBuilder parentBuilder, string text, string commandText)
		{
			this.parentBuilder = parentBuilder;
			menuItem = new MenuItem(text, commandText);
		}

		/// <summary>
		/// Builds an item with no command text; CreateWithScript uses it.
		/// </summary>
		protected MenuItemBuilder(MenuGroupBuilder parentBuilder, string text)
		{
			this.parentBuilder = parentBuilder;
			menuItem = new MenuItem(text);
		}
		#endregion

		/// <summary>
		/// The item has null command text, so the WinForms click handler skips its command branch
		/// and reaches the ScriptText branch.
		/// </summary>
		public static MenuItemBuilder CreateWithScript(MenuGroupBuilder menuGroupBuilder, string text, string scriptText)
		{
			var builder = new MenuItemBuilder(menuGroupBuilder, text);
			builder.menuItem.ScriptText = scriptText;
			return builder;
		}

		#region Properties
		public MenuItem MenuItem
		{
			get { return menuItem; }
		}
		#endregion

		#region Public Methods
		public MenuItemBuilder Description(string descriptionText)
		{
			menuItem.Description = descriptionText;
			return this;
		}

		public MenuItemBuilder Disabled()
		{
			menuItem.Disabled = true;
			return this;
		}

		public MenuItemBuilder Icon(string iconId)
		{
			menuItem.Icon = iconId;
			return this;
		}

		/// <summary>
		/// Unlike MenuGroupBuilder.Switch, this leaves the command text as it was built.
		/// </summary>
		public MenuItemBuilder AsSwitch(string settingName)
		{
			menuItem.AsSwitch(settingName);
			return this;
		}

		public MenuItemBuilder Silent()
		{
			menuItem.Silent = true;
			return this;
		}

		[SuppressMessage("Microsoft.Naming", "CA1719:ParameterNamesShouldNotMatchMemberNames", MessageId = "0#")]
		public MenuItemBuilder Tag(string tag)
		{
			menuItem.Tag = tag;
			return this;
		}

		public MenuGroupBuilder ToGroup()
		{
			return parentBuilder;
		}
		#endregion
	}
}
