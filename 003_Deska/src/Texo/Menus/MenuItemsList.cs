/*
 * A titled menu or submenu made of groups. RemoveChildren clears each group's items before
 * removing that group, working front to back.
 */
using System.Collections.Generic;

namespace Deska.Texo.Menus
{
	public class MenuItemsList : MenuContainer
	{
		private List<MenuGroup> groups = new List<MenuGroup>();

		public MenuItemsList(string text)
			: base(text)
		{
		}

		public IList<MenuGroup> Groups
		{
			get { return groups; }
		}

		public void AddGroup(MenuGroup group)
		{
			groups.Add(group);
		}

		public override void RemoveChildren()
		{
			while (groups.Count > 0)
			{
				groups[0].RemoveChildren();
				groups.RemoveAt(0);
			}
		}
	}
}
