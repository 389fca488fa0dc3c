/*
 * Shows a panel caption in a PanelLabel whose font family and size are taken from the theme's
 * caption settings at construction. The title text maps to the label's Text, and the element is
 * never fluid.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using Deska.Controls;
using Deska.Theming;

namespace Deska.Texo.WinForms
{
	[SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable")]
	public class WinFormsPanelTitle : WinFormsTexoGuiElementBase, IPanelTitle
	{
		private PanelLabel label;

		public WinFormsPanelTitle(IThemeProvider themeProvider)
		{
			label = new PanelLabel();
			label.Font = new System.Drawing.Font(themeProvider.Theme.CaptionFontFamilyName, themeProvider.Theme.CaptionFontSize);
		}

		public override Control Control
		{
			get { return label; }
		}

		public override bool IsFluid
		{
			get { return false; }
			set { throw new System.NotSupportedException(); }
		}

		public string Title
		{
			get { return label.Text; }
			set { label.Text = value; }
		}
	}
}
