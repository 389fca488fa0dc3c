/*
 * Builds a directory picker from an optional label, a combo box with file-system directory
 * autocomplete and a "..." button that opens a folder dialog. After the user validates the combo
 * box, or after the dialog returns OK, the current combo box text is passed to
 * directoryChangedAction. The combo box is looked up again by id each time it is needed rather
 * than kept in a field.
 */
using System;
using System.Windows.Forms;

namespace Deska.FluentWindows.BuildingBlocks
{
    public class DirectorySelectorBlock : BuildingBlockBase<DirectorySelectorBlock, ContainerControlBuilder>
    {
        /// <summary>
        /// Receives the combo box text exactly as it is, including an empty string; it is not
        /// checked for being an existing directory.
        /// </summary>
        private readonly Action<string> directoryChangedAction;
        private readonly string id;
        private readonly string labelText;
        private readonly int width;

        public DirectorySelectorBlock(string id, string labelText, int width, Action<string> directoryChangedAction)
        {
            this.id = id;
            this.labelText = labelText;
            this.width = width;
            this.directoryChangedAction = directoryChangedAction;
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
                InnerBuilder.AddLabel(labelText).Padding(0, 6, 0, 0);
            }
            // Validated fires when focus leaves a combo box whose validation passed, so typed
            // paths reach the callback only at that point.
            InnerBuilder.AddComboBox(id)
                .OnValidated((o, e) => InitiateDirectoryChangedAction())
                .SetWidth(width);
            // The lambda captures parent, so the dialog is shown owned by the parent's form.
            InnerBuilder.AddButton(id, "...", (o, e) => OpenDirectorySelectorDialog(parent));
            // The lookup must come after AddComboBox so the control with this id exists.
            var comboBox = GetComboBox();
            comboBox.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
            comboBox.AutoCompleteSource = AutoCompleteSource.FileSystemDirectories;
        }

        public override void Undeploy(IContainerControlBuilder parent)
        {
            InnerBuilder.Dispose();
        }

        private ComboBox GetComboBox()
        {
            return InnerBuilder.GetControl<ComboBox>(id);
        }

        private void InitiateDirectoryChangedAction()
        {
            var comboBox = GetComboBox();
            directoryChangedAction(comboBox.Text);
        }

        /// <summary>
        /// The dialog opens on the current text. On OK, the new path is written back and the
        /// callback is called directly, because setting Text from code does not raise Validated. On
        /// cancel, nothing changes. The using block disposes the dialog either way.
        /// </summary>
        private void OpenDirectorySelectorDialog(IBuilder builder)
        {
            using (var folderBrowserDialog = new FolderBrowserDialog())
            {
                var comboBox = GetComboBox();
                folderBrowserDialog.SelectedPath = comboBox.Text;

                if (folderBrowserDialog.ShowDialog(builder.OwnerForm) == DialogResult.OK)
                {
                    comboBox.Text = folderBrowserDialog.SelectedPath;
                    InitiateDirectoryChangedAction();
                }
            }
        }
    }
}
