/*
 * Builds a labelled drop-down list of TElement values as one block. Deploy adds an auto-sizing
 * flow panel to the parent, places an optional label and the list inside it, and keeps the list
 * builder so callers can fill and configure it through DropDownList. DropDownList is null until
 * Deploy runs.
 */
using System.Windows.Forms;

namespace Deska.FluentWindows.BuildingBlocks
{
    public class DropDownListBlock<TElement> : BuildingBlockBase<DropDownListBlock<TElement>, ContainerControlBuilder>
    {
        private readonly string id;
        private readonly string labelText;
        /// <summary>
        /// Created in Deploy and disposed in Undeploy before the inner container builder.
        /// </summary>
        private DropDownListBuilder<TElement> dropDownListBuilder;

        public DropDownListBlock(string id, string labelText)
        {
            this.id = id;
            this.labelText = labelText;
        }

        public DropDownListBuilder<TElement> DropDownList
        {
            get { return dropDownListBuilder; }
        }

        public override void Deploy(IContainerControlBuilder parent)
        {
            Parent = parent;
            var panel = new FlowLayoutPanel();
            panel.Dock = DockStyle.Fill;
            panel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            panel.AutoSize = true;
            parent.AddChildControl(panel);
            InnerBuilder = new ContainerControlBuilder(panel, this);
            if (labelText != null)
            {
                // The 6-pixel top padding moves the label text down within the flow row beside the
                // list.
                InnerBuilder.AddLabel(labelText).Padding(0, 6, 0, 0);
            }
            dropDownListBuilder = InnerBuilder.AddDropDownList<TElement>(id);
        }

        public override void Undeploy(IContainerControlBuilder parent)
        {
            dropDownListBuilder.Dispose();
            InnerBuilder.Dispose();
        }
    }
}
