/*
 * A run of menu components with null text. RemoveChildren empties each child's subtree before
 * dropping that child, working front to back until the list is empty.
 */
using System.Collections.Generic;

namespace Deska.Texo.Menus
{
	public class MenuGroup : MenuContainer
	{
		private List<MenuComponent> items = new List<MenuComponent>();

		public MenuGroup()
			: base(null)
		{
		}

		public IList<MenuComponent> Items
		{
			get { return items; }
		}

		public void AddMenuComponent(MenuComponent menuComponent)
		{
			items.Add(menuComponent);
		}

		public override void RemoveChildren()
		{
			while (items.Count > 0)
			{
				items[0].RemoveChildren();
				items.RemoveAt(0);
			}
		}
	}
}
