/*
 * Turns a ContextMenuConfiguration into menu items, either on a new ContextMenuStrip or by
 * clearing and refilling an existing one. Each item's click is routed back to the configuration's
 * ExecuteAction.
 */
using Deska.FluentWindows.Menus;
using System;
using System.Windows.Forms;

namespace Deska.FluentWindows
{
    public class ContextMenuBuilder
    {
        /// <summary>
        /// This is overwritten on every build, so clicks from any menu built by this instance go to
        /// the configuration of the latest build.
        /// </summary>
        private ContextMenuConfiguration contextMenuConfiguration;

        public ContextMenuStrip Build(ContextMenuConfiguration contextMenuConfiguration)
        {
            var menu = new ContextMenuStrip();
            BuildMenu(menu, contextMenuConfiguration);
            return menu;
        }

        public void Build(ContextMenuStrip contextMenuStrip, ContextMenuConfiguration contextMenuConfiguration)
        {
            contextMenuStrip.Items.Clear();
            BuildMenu(contextMenuStrip, contextMenuConfiguration);
        }

        private void BuildMenu(ContextMenuStrip menu, ContextMenuConfiguration contextMenuConfiguration)
        {
            this.contextMenuConfiguration = contextMenuConfiguration;
            // Starting at -1 means no separator comes before the first item. For example, group
            // ids 1, 1, 2 produce item, item, separator, item.
            int curGroup = -1;
            foreach (var group in contextMenuConfiguration.MenuItems)
            {
                if (curGroup != -1 && curGroup != group.GroupId)
                {
                    var separator = new ToolStripSeparator();
                    menu.Items.Add(separator);
                }

                var item = new ToolStripMenuItem(group.Text);
                // The tag keeps the configuration item so the click handler can read its action
                // id.
                item.Tag = group;
                item.Click += MenuItemClick;
                menu.Items.Add(item);
                curGroup = group.GroupId;
            }
        }

        private void MenuItemClick(object sender, EventArgs e)
        {
            var item = (ContextMenuItem)((ToolStripMenuItem)sender).Tag;
            contextMenuConfiguration.ExecuteAction(item.ActionId);
        }
    }
}
