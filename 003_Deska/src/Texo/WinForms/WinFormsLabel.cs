/*
 * Wraps a WinForms Label that starts auto-sized, with helpers that switch off auto-sizing to align
 * the text centrally or to the left.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

namespace Deska.Texo.WinForms
{
	[SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable")]
	public class WinFormsLabel : WinFormsTexoGuiElementBase, ILabel
	{
		private readonly Label label;

		public WinFormsLabel()
		{
			label = new Label();
			AutoSize = true;
		}

		public bool AutoSize
		{
			get { return label.AutoSize; }
			set { label.AutoSize = value; }
		}

		public bool IsTabbable
		{
			get { return label.TabStop; }
			set { label.TabStop = value; }
		}

		public override bool IsFluid
		{
			get; set;
		}

		public override Control Control
		{
			get { return label; }
		}

		public string Text
		{
			get { return label.Text; }
			set { label.Text = value; }
		}

		public void MakeCentered()
		{
			label.AutoSize = false;
			// Docking to fill makes the label cover its parent's whole area, so the centered text
			// sits in the middle of the parent; MakeLeftCentered leaves Dock unchanged.
			label.Dock = DockStyle.Fill;
			label.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
		}

		public void MakeLeftCentered()
		{
			label.AutoSize = false; 
			label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		}
	}
}
