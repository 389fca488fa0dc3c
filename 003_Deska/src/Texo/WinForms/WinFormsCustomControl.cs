/*
 * Wraps an already built WinForms control so it can be placed as a Texo element; its fluid flag is
 * fixed by the constructor and assigning IsFluid throws.
 */
using System.Windows.Forms;

namespace Deska.Texo.WinForms
{
	public class WinFormsCustomControl : WinFormsTexoGuiElementBase
	{
		private readonly Control control;
		private readonly bool isFluid;

		public WinFormsCustomControl(Control control, bool isFluid)
		{
			this.control = control;
			this.isFluid = isFluid;
		}

		public override bool IsFluid
		{
			get { return isFluid; }
			set { throw new System.NotSupportedException(); }
		}

		public override Control Control
		{
			get { return control; }
		}
	}
}
