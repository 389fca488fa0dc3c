/*
 * Adds a FlowLayoutPanel-specific setter to the panel builder, reaching the panel by casting the
 * wrapped control.
 */
using System.Windows.Forms;

namespace Deska.FluentWindows
{
    public class FlowLayoutPanelBuilder : PanelBuilder
    {
        public FlowLayoutPanelBuilder(FlowLayoutPanel panel) : base(panel)
        { }

        public FlowLayoutPanelBuilder FlowDirection(FlowDirection value)
        {
            FlowLayoutPanel.FlowDirection = value;
            return this;
        }

        protected FlowLayoutPanel FlowLayoutPanel
        {
            get { return (FlowLayoutPanel)Control; }
        }
    }
}
