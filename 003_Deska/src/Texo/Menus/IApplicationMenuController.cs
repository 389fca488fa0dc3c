/*
 * Controls the application menu through string tags. A MenuGroup structure is registered, items
 * are enabled, disabled, hidden or unhidden by tag, and lists are cleared or built with
 * MenuItemsListBuilder. UpdateMenu is called with a menu tag.
 */
namespace Deska.Texo.Menus
{
    public interface IApplicationMenuController
    {
        void ClearMenuItemList(string menuItemListTag);

        void DisableMenuItem(string menuItemTag);

        void EnableMenuItem(string menuItemTag);

        MenuItemsListBuilder GetMenuListItemBuilder(string menuTag);

        void HideMenuItem(string menuItemTag);

        void RegisterMenuStructure(MenuGroup menuStructure);

        void UnhideMenuItem(string menuItemTag);

        void UpdateMenu(string menuTag);
    }
}
