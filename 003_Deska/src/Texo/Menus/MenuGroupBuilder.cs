/*
 * Fluent builder for one MenuGroup. Menu, Item, ItemWithScript and Switch each create a child
 * builder, add its node to the group at once and return that child. ToMenuList climbs back to the
 * list builder that created this group. The toggle command alias is handed down to nested list
 * builders, so switches at any depth build their command the same way.
 */
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

namespace Deska.Texo.Menus
{
	public class MenuGroupBuilder
	{
		private readonly MenuItemsListBuilder parentBuilder;

		private readonly string toggleUserSettingCommandAlias;

		private MenuGroup menuGroup;

		#region Constructors
		public MenuGroupBuilder(MenuItemsListBuilder parentBuilder, string toggleUserSettingCommandAlias)
		{
			this.parentBuilder = parentBuilder;
			this.toggleUserSettingCommandAlias = toggleUserSettingCommandAlias;
			menuGroup = new MenuGroup();
		}

		public MenuGroupBuilder(string toggleUserSettingCommandAlias)
			: this(null, toggleUserSettingCommandAlias)
		{
		}

		/// <summary>
		/// A stand-alone group without a toggle alias, e.g. for context menu items.
		/// </summary>
		public MenuGroupBuilder()
			: this(null, null)
		{
		}
		#endregion

		#region Properties
		public MenuGroup MenuGroup
		{
			get { return menuGroup; }
		}

		public MenuItemsList ContextMenuItemsList
		{
			// Assumes the group's first component is a MenuItemsList, as it is when Menu was the
			// first call; otherwise the cast throws InvalidCastException.
			get { return (MenuItemsList)menuGroup.Items[0]; }
		}
		#endregion

		#region Public Methods
		public MenuItemsListBuilder Menu(string text)
		{
			var builder = new MenuItemsListBuilder(this, text, toggleUserSettingCommandAlias);
			menuGroup.AddMenuComponent(builder.MenuItemsList);
			return builder;
		}

		public MenuItemBuilder Item(string text, string commandText)
		{
			var builder = new MenuItemBuilder(this, text, commandText);
			menuGroup.AddMenuComponent(builder.MenuItem);
			return builder;
		}

		public MenuItemBuilder ItemWithScript(string text, string scriptText)
		{
			var builder = MenuItemBuilder.CreateWithScript(this, text, scriptText);
			menuGroup.AddMenuComponent(builder.MenuItem);
			return builder;
		}

		public MenuItemBuilder Switch(string text, string settingName)
		{
			// With alias "toggle" and setting "showGrid" the command becomes "toggle
			// name=showGrid". The item is then marked as a switch bound to that setting.
			var commandText = string.Format(
				CultureInfo.InvariantCulture,
				"{0} name={1}",
				toggleUserSettingCommandAlias,
				settingName);
			var builder = new MenuItemBuilder(this, text, commandText);
			menuGroup.AddMenuComponent(builder.MenuItem);
			return builder.AsSwitch(settingName);
		}

		[SuppressMessage("Microsoft.Naming", "CA1719:ParameterNamesShouldNotMatchMemberNames", MessageId = "0#")]
		public MenuGroupBuilder Tag(string tag)
		{
			menuGroup.Tag = tag;
			return this;
		}

		public MenuItemsListBuilder ToMenuList()
		{
			// Null for the stand-alone constructors.
			return parentBuilder;
		}
		#endregion
	}
}
