/*
 * Wraps a TabControl and keeps pageBuilders in step with TabPages. AddTabPage appends to both and
 * RemoveTabPage removes from both, so a builder's index matches its page's index. SelectTabPage
 * and the selection event handlers depend on that match, which is why pages are meant to be added
 * and removed through this builder.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Deska.FluentWindows
{
    public class TabControlBuilder : ControlBuilder<TabControlBuilder>
    {
        private List<TabPageBuilder> pageBuilders = new List<TabPageBuilder>();

        public TabControlBuilder(TabControl tabControl)
            : base(tabControl)
        {
            Dock(DockStyle.Fill);
        }

        public TabPageBuilder AddTabPage(string tabText)
        {
            TabPage tabPage = new TabPage(tabText);
            TabControl.TabPages.Add(tabPage);

            TabPageBuilder builder = new TabPageBuilder(tabPage, this);
            pageBuilders.Add(builder);

            return builder;
        }

        public TabPageBuilder FindPageBuilder(TabPage page)
        {
            // Matches by reference and returns null when the page has no builder here.
            return pageBuilders.Find(b => ReferenceEquals(b.TabPage, page));
        }

        public TabControlBuilder SelectTabPage(TabPageBuilder pageBuilder)
        {
            // A builder not owned by this control gives -1, which is passed to SelectedIndex
            // unchanged.
            var index = pageBuilders.FindIndex(pb => ReferenceEquals(pb, pageBuilder));
            TabControl.SelectedIndex = index;
            return this;
        }

        public TabControlBuilder OnTabDeselected(Action<TabPageBuilder> handler)
        {
            // Each call adds another subscription, and none are removed, so registering twice
            // calls the handler twice.
            TabControl.Deselected += (object o, TabControlEventArgs e) =>
            {
                // Indexes outside the list, including -1, are skipped, so the handler only
                // receives a tracked builder.
                if (e.TabPageIndex < pageBuilders.Count && e.TabPageIndex >= 0)
                {
                    handler(pageBuilders[e.TabPageIndex]);
                }
            };
            return this;
        }

        public TabControlBuilder OnTabSelected(Action<TabPageBuilder> handler)
        {
            TabControl.Selected += (object o, TabControlEventArgs e) =>
            {
                if (e.TabPageIndex < pageBuilders.Count && e.TabPageIndex >= 0)
                {
                    handler(pageBuilders[e.TabPageIndex]);
                }
            };
            return this;
        }

        public TabControlBuilder RemoveTabPage(TabPageBuilder builder)
        {
            // The page is removed from the control before the list, keeping both collections in
            // step.
            TabControl.TabPages.Remove(builder.TabPage);
            pageBuilders.Remove(builder);
            return this;
        }

        protected TabControl TabControl
        {
            get { return (TabControl) Control; }
        }
    }
}
