/*
 * Builds a labelled combo box as one block. Deploy adds an auto-sizing flow panel to the parent,
 * places an optional label and the combo box inside it, and keeps the combo box builder so callers
 * can configure it through ComboBox, which stays null until Deploy runs.
 */
using System.Windows.Forms;

namespace Deska.FluentWindows.BuildingBlocks
{
    public class ComboBoxBlock : BuildingBlockBase<ComboBoxBlock, ContainerControlBuilder>
    {
        private readonly string id;
        private readonly string labelText;
        private ComboBoxBuilder comboBoxBuilder;

        public ComboBoxBlock(string id, string labelText)
        {
            this.id = id;
            this.labelText = labelText;
        }

        public ComboBoxBuilder ComboBox
        {
            get { return comboBoxBuilder; }
        }

        public override void Deploy(IContainerControlBuilder parent)
        {
            Parent = parent;
            var panel = new FlowLayoutPanel();
            panel.Dock = DockStyle.Fill;
            panel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            panel.AutoSize = true;
            parent.AddChildControl(panel);
            // The block passes itself as the parent, so builders created inside it reach OwnerForm
            // and DebugMode through the block's own Parent.
            InnerBuilder = new ContainerControlBuilder(panel, this);
            if (labelText != null)
            {
                // The 6-pixel top padding moves the label text down within the flow row beside the
                // combo box.
                InnerBuilder.AddLabel(labelText).Padding(0, 6, 0, 0);
            }
            comboBoxBuilder = InnerBuilder.AddComboBox(id);
        }

        public override void Undeploy(IContainerControlBuilder parent)
        {
            // Disposes the combo box builder before the inner container builder; the parent
            // argument is not used.
            comboBoxBuilder.Dispose();
            InnerBuilder.Dispose();
        }
    }
}
