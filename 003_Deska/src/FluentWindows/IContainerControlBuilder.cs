using System.Windows.Forms;

namespace Deska.FluentWindows
{
    /// <summary>
    /// A builder whose control holds child controls.
    /// </summary>
    public interface IContainerControlBuilder : IBuilder
    {
        void AddChildControl(Control controlToAdd);

        void RemoveChildControl(Control control);

        FlowLayoutPanelBuilder AddFlowLayoutPanel(DockStyle style, FlowDirection flowDirection);

        /// <summary>
        /// Finds a child control, at any depth, by the id it was added with.
        /// </summary>
        T GetControl<T>(string id) where T : Control;
    }
}
