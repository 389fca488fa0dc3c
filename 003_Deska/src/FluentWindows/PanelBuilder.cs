/*
 * Adds panel-specific fluent settings on top of the container builder; each setter changes the
 * wrapped Panel and returns this.
 */
using System.Windows.Forms;

namespace Deska.FluentWindows
{
    public class PanelBuilder : ContainerControlBuilder
    {
        public PanelBuilder(Panel panel)
            : base(panel)
        {
        }

        public PanelBuilder AutoScroll(bool value)
        {
            Panel.AutoScroll = value;
            return this;
        }

        /// <summary>
        /// AutoSize is switched on together with the mode, because AutoSizeMode has no effect while
        /// AutoSize is false.
        /// </summary>
        public PanelBuilder AutoSize(AutoSizeMode value)
        {
            Panel.AutoSize = true;
            Panel.AutoSizeMode = value;
            return this;
        }

        public PanelBuilder BorderStyle(BorderStyle value)
        {
            Panel.BorderStyle = value;
            return this;
        }

        /// <summary>
        /// In WinForms, 0 in either dimension means no maximum for that dimension.
        /// </summary>
        public PanelBuilder MaxSize(int width, int height)
        {
            Panel.MaximumSize = new System.Drawing.Size(width, height);
            return this;
        }

        public PanelBuilder MinHeight(int value)
        {
            // Only the height changes; the existing minimum width is carried over.
            Panel.MinimumSize = new System.Drawing.Size(Panel.MinimumSize.Width, value);
            return this;
        }

        protected Panel Panel
        {
            // The cast holds because the constructor accepts only a Panel.
            get { return (Panel) Control; }
        }
    }
}
