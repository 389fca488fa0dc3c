/*
 * Builds the contents of one tab page and remembers its owning TabControlBuilder. The page can
 * then select or remove itself through the owner, which keeps the owner's builder list aligned
 * with its pages.
 */
using System.Windows.Forms;

namespace Deska.FluentWindows
{
    public class TabPageBuilder : ContainerControlBuilder
    {
        private readonly TabPage tabPage;
        private readonly TabControlBuilder ownerTabControlBuilder;

        public TabPageBuilder(TabPage page, TabControlBuilder tabControlBuilder)
            : base(page, tabControlBuilder)
        {
            tabPage = page;
            ownerTabControlBuilder = tabControlBuilder;
        }

        public TabControlBuilder OwnerTabControlBuilder
        {
            get { return ownerTabControlBuilder; }
        }

        public TabPage TabPage
        {
            get { return tabPage; }
        }

        public TabPageBuilder BringToFront()
        {
            ownerTabControlBuilder.SelectTabPage(this);
            return this;
        }

        public void RemoveFromTabControl()
        {
            // Removal goes through the owner so the page and its builder leave both collections
            // together.
            ownerTabControlBuilder.RemoveTabPage(this);
        }
    }
}
