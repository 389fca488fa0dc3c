/*
 * Collects context menu entries together with one callback for them. Entries keep the order they
 * were added in, and duplicates are allowed. AddMenuItem returns the configuration itself so
 * entries can be chained.
 */
using System;
using System.Collections.Generic;

namespace Deska.FluentWindows.Menus
{
    public class ContextMenuConfiguration
    {
        private readonly Action<string> executeAction;
        private readonly List<ContextMenuItem> menuItems = new List<ContextMenuItem>();

        public ContextMenuConfiguration(Action<string> executeAction)
        {
            this.executeAction = executeAction;
        }

        public Action<string> ExecuteAction
        {
            get { return executeAction; }
        }

        /// <summary>
        /// Returns the live list, so callers can add, remove or reorder entries directly.
        /// </summary>
        public IList<ContextMenuItem> MenuItems
        {
            get { return menuItems; }
        }

        /// <summary>
        /// groupId is stored without checks; any int is accepted.
        /// </summary>
        public ContextMenuConfiguration AddMenuItem(string actionId, int groupId, string text, bool isEnabled)
        {
            menuItems.Add(new ContextMenuItem(actionId, groupId, text, isEnabled));
            return this;
        }
    }
}
