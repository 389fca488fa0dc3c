/*
 * Fluent builder for a MenuItemsList. Setters change the list and return this builder, Group adds
 * a new group and returns its builder, and ToParentGroup returns to the group builder that created
 * this list.
 */
using System.Diagnostics.CodeAnalysis;

namespace Deska.Texo.Menus
{
	public class MenuItemsListBuilder
	{
		private readonly MenuGroupBuilder parentBuilder;

		private readonly string toggleUserSettingCommandAlias;

		private MenuItemsList menuItemsList;

		#region Constructors
		public MenuItemsListBuilder(MenuGroupBuilder parentBuilder, string text, string toggleUserSettingCommandAlias)
		{
			this.parentBuilder = parentBuilder;
			this.toggleUserSettingCommandAlias = toggleUserSettingCommandAlias;
			menuItemsList = new MenuItemsList(text);
		}

		/// <summary>
		/// Wraps an existing list with no parent and no toggle alias, so groups added here get a
		/// null alias and ToParentGroup returns null.
		/// </summary>
		public MenuItemsListBuilder(MenuItemsList menuItemsList)
		{
			this.menuItemsList = menuItemsList;
		}
		#endregion

		#region Properties
		public MenuItemsList MenuItemsList
		{
			get { return menuItemsList; }
		}
		#endregion

		#region Public Methods
		public MenuItemsListBuilder Description(string descriptionText)
		{
			menuItemsList.Description = descriptionText;
			return this;
		}

		public MenuItemsListBuilder Disabled()
		{
			menuItemsList.Disabled = true;
			return this;
		}

		public MenuItemsListBuilder Hidden()
		{
			menuItemsList.Hidden = true;
			return this;
		}

		public MenuItemsListBuilder Icon(string iconId)
		{
			menuItemsList.Icon = iconId;
			return this;
		}

		[SuppressMessage("Microsoft.Naming", "CA1719:ParameterNamesShouldNotMatchMemberNames", MessageId = "0#")]
		public MenuItemsListBuilder Tag(string tag)
		{
			menuItemsList.Tag = tag;
			return this;
		}

		public MenuGroupBuilder Group()
		{
			// The group is attached to the list immediately, so items added later through the
			// returned builder appear in the finished tree.
			var builder = new MenuGroupBuilder(this, toggleUserSettingCommandAlias);
			menuItemsList.AddGroup(builder.MenuGroup);
			return builder;
		}

		public MenuGroupBuilder ToParentGroup()
		{
			return parentBuilder;
		}
		#endregion
	}
}
