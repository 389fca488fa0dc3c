/*
 * Wraps a MenuStrip docked to the top. AddMenu appends a top-level item and returns it, so callers
 * add sub-items to the ToolStripMenuItem directly.
 */
using System.Windows.Forms;

namespace Deska.FluentWindows
{
    public class MenuStripBuilder : ContainerControlBuilder
    {
        private readonly MenuStrip menuStrip;

        public MenuStripBuilder(MenuStrip menuStrip)
            : base(menuStrip)
        {
            this.menuStrip = menuStrip;
            // Docking happens at construction, so every strip built this way starts at the top
            // edge.
            Dock(DockStyle.Top);
        }

        public MenuStrip MenuStrip
        {
            get { return menuStrip; }
        }

        public ToolStripMenuItem AddMenu(string menuText)
        {
            var menuItem = new ToolStripMenuItem(menuText);
            menuStrip.Items.Add(menuItem);
            return menuItem;
        }
    }
}
