using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

namespace Deska.Texo.WinForms
{
	/// <summary>
	/// A flow panel that lines buttons up from the right, as the layout's ButtonGroup does.
	/// </summary>
	[SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable")]
	public class WinFormsButtonGroupPanel : WinFormsTexoGuiElementBase, IButtonGroupPanel
	{
		private readonly FlowLayoutPanel flowPanel;

		public WinFormsButtonGroupPanel()
		{
			flowPanel = new FlowLayoutPanel();
			flowPanel.FlowDirection = FlowDirection.RightToLeft;
			flowPanel.AutoSize = true;
			flowPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
		}

		public override Control Control
		{
			get { return flowPanel; }
		}

		/// <summary>
		/// The panel is as tall as its buttons, so it is never fluid.
		/// </summary>
		public override bool IsFluid
		{
			get { return false; }
			set { throw new System.NotSupportedException(); }
		}
	}
}
