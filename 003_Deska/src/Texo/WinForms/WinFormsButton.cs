using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

namespace Deska.Texo.WinForms
{
	/// <summary>
	/// A push button; it keeps its own size and is not fluid unless told so.
	/// </summary>
	[SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable")]
	public class WinFormsButton : WinFormsTexoGuiElementBase, IButton
	{
		private readonly Button button;

		public WinFormsButton()
		{
			button = new Button();
			button.AutoSize = true;
		}

		public override Control Control
		{
			get { return button; }
		}

		public override bool IsFluid
		{
			get; set;
		}
	}
}
