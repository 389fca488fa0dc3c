/*
 * Builds a file picker row inside an auto-sizing flow panel added to the parent. The row holds an
 * optional label, an editable combo box with file-system autocompletion, and a "..." button that
 * opens an open-file dialog. Whenever the combo box is validated, or the dialog closes with OK,
 * the combo box text is passed to the callback given in the constructor.
 */
namespace Deska.FluentWindows.BuildingBlocks
{
	using System;
	using System.Windows.Forms;

	public class FileSelectorBlock: BuildingBlockBase<FileSelectorBlock, ContainerControlBuilder>
	{
		private readonly Action<string> fileChangedAction;
		private readonly string id;
		private readonly string labelText;
		private readonly int width;

		public FileSelectorBlock(string id, string labelText, int width, Action<string> fileChangedAction)
		{
			this.id = id;
			this.labelText = labelText;
			this.width = width;
			this.fileChangedAction = fileChangedAction;
		}

		public override void Deploy(IContainerControlBuilder parent)
		{
			Parent = parent;
			var flowPanel = new FlowLayoutPanel();
			flowPanel.Dock = DockStyle.Fill;
			flowPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			flowPanel.AutoSize = true;

			parent.AddChildControl(flowPanel);

			// Children are created through InnerBuilder, so GetComboBox can later find the combo
			// box by id; Deploy must therefore run before any lookup.
			InnerBuilder = new ContainerControlBuilder(flowPanel, this);

			if (labelText != null)
			{
				InnerBuilder.AddLabel(labelText).Padding(0, 6, 0, 0);
			}
			InnerBuilder.AddComboBox(id)
				.OnValidated((o, e) => InitiateFileChangedAction())
				.SetWidth(width);
			InnerBuilder.AddButton(id, "...", (o, e) => OpenFileSelectorDialog(parent));

			var comboBox = GetComboBox();
			comboBox.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
			comboBox.AutoCompleteSource = AutoCompleteSource.FileSystem;
		}

		public override void Undeploy(IContainerControlBuilder parent)
		{
			InnerBuilder.Dispose();
		}

		private ComboBox GetComboBox()
		{
			return InnerBuilder.GetControl<ComboBox>(id);
		}

		private void InitiateFileChangedAction()
		{
			var comboBox = GetComboBox();
			fileChangedAction.Invoke(comboBox.Text);
		}

		private void OpenFileSelectorDialog(IBuilder builder)
		{
			using (var dialog = new OpenFileDialog())
			{
				var comboBox = GetComboBox();
				dialog.FileName = comboBox.Text;
				// The dialog starts from the current text and is owned by the parent's form; on
				// cancel nothing changes and the callback is not called.
				if (dialog.ShowDialog(builder.OwnerForm) == DialogResult.OK)
				{
					comboBox.Text = dialog.FileName;
					InitiateFileChangedAction();
				}
			}
		}
	}
}
