/*
 * Controls a context menu through string tags. A MenuItemsList structure is registered, groups of
 * MenuItem objects are added after a named group or removed, and items are enabled or disabled.
 * AfterCommandExecutionAction holds an Action that can be read and replaced.
 */
namespace Deska.Texo.Menus
{
    using System;
    using System.Collections.Generic;

    public interface IContextMenuController
    {
        Action AfterCommandExecutionAction { get; set; }

        void AddMenuGroup(string menuGroupTag, string afterGroupTag, IList<MenuItem> menuItems);

        void DisableMenuItem(string menuItemTag);

        void EnableMenuItem(string menuItemTag);

        void RegisterMenuStructure(MenuItemsList menuStructure);

        void RemoveMenuGroup(string menuGroupTag);
    }
}
