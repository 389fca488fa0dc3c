/*
 * Builds a themed panel that shows either its content or a bordered panel holding a centered
 * label. Both inner panels are created through the Texo factory and docked to fill one outer
 * panel. IsContentPanelVisible switches their visibility together, so only one is visible at a
 * time. Right after construction the label side is the one showing.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using Deska.Theming;

namespace Deska.Texo.WinForms
{
	public class WinFormsHidablePanel : WinFormsTexoGuiElementBase, IHidablePanel
	{
		private ITexoPanel contentPanel;
		private bool disposed;
		private ILabel hideLabel;
		private ITexoPanel labelPanel;
		private System.Windows.Forms.Panel outerPanel;
		private readonly ITexoFactory texoFactory;
		private readonly IThemeProvider themeProvider;

		public WinFormsHidablePanel(ITexoFactory texoFactory, IThemeProvider themeProvider)
		{
			this.texoFactory = texoFactory;
			this.themeProvider = themeProvider;
			Build();
		}

		public ITexoPanel ContentPanel
		{
			get { return contentPanel; }
		}

		public ITexoPanel LabelPanel
		{
			get { return labelPanel; }
		}

		public bool IsContentPanelVisible
		{
			get { return contentPanel.IsVisible; }
			set
			{
				contentPanel.IsVisible = value;
				// Setting the two flags in opposition keeps the panels mutually exclusive; both
				// fill the same area, so showing both would make them overlap.
				labelPanel.IsVisible = !value;
			}
		}

		public override Control Control
		{
			get { return outerPanel; }
		}

		public ILabel HideLabel
		{
			get { return hideLabel; }
		}

		public override bool IsFluid
		{
			get { return true; }
			set { throw new NotSupportedException(); }
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		[SuppressMessage("Microsoft.Usage", "CA2213:DisposableFieldsShouldBeDisposed", MessageId = "contentSuperPanel")]
		[SuppressMessage("Microsoft.Usage", "CA2213:DisposableFieldsShouldBeDisposed", MessageId = "tabFlowPanel")]
		protected virtual void Dispose(bool disposing) {
			if (!disposed) {
				if (disposing) {
					if (outerPanel != null) {
						outerPanel.Dispose();
					}
				}
			}
			disposed = true;
		}

		private void Build()
		{
			Theming.Theme theme = themeProvider.Theme;
			outerPanel = new Panel();
			// Tag points back to this wrapper, so code that holds only the native panel can reach
			// it.
			outerPanel.Tag = this;
			outerPanel.Dock = DockStyle.Fill;

			contentPanel = texoFactory.CreatePanel();
			Control w = ((WinFormsTexoGuiElementBase) contentPanel).Control;
			w.Dock = DockStyle.Fill;
			outerPanel.Controls.Add(w);

			labelPanel = texoFactory.CreatePanel();
			// This cast requires the factory's panel to be backed by a WinForms Panel, because
			// BorderStyle is only available there.
			Panel lc = (Panel)((WinFormsTexoGuiElementBase)labelPanel).Control;
			lc.Dock = DockStyle.Fill;
			lc.BorderStyle = BorderStyle.FixedSingle;
			outerPanel.Controls.Add(lc);

			hideLabel = texoFactory.CreateLabel();
			hideLabel.MakeCentered();
			// The label font comes from the theme as it stands during Build, which runs once from
			// the constructor.
			hideLabel.SetFont(theme.MainFontFamilyName, theme.MainFontSize, false);
			labelPanel.AddElement(hideLabel);

			IsContentPanelVisible = false;
		}
	}
}
