/*
 * Common base for menu nodes that hold other nodes, that is, groups and item lists.
 */
namespace Deska.Texo.Menus
{
	public abstract class MenuContainer : MenuComponent
	{
		protected MenuContainer(string text)
			: base(text)
		{
		}
	}
}
