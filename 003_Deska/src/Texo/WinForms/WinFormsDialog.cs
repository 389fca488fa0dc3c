/*
 * Wraps a WinForms Form as a Texo dialog element: layout code reaches the form through Control,
 * the dialog always reports itself not fluid, and it owns the form, disposing it through the
 * standard dispose pattern.
 */
using System.Windows.Forms;

namespace Deska.Texo.WinForms
{
	/// <summary>
	/// A fixed-size modal dialog window, centred on its owner and kept out of the task bar.
	/// </summary>
	public class WinFormsDialog : WinFormsTexoGuiElementBase, IDialog, System.IDisposable
	{
		private bool disposed;
		private readonly Form form;

		public WinFormsDialog()
		{
			form = new Form();
			form.FormBorderStyle = FormBorderStyle.FixedDialog;
			form.MinimizeBox = false;
			form.MaximizeBox = false;
			form.ShowInTaskbar = false;
			form.StartPosition = FormStartPosition.CenterParent;
		}

		public override Control Control
		{
			get { return form; }
		}

		public override bool IsFluid
		{
			get { return false; }
			// Assigning IsFluid always throws, so callers must not set it.
			set { throw new System.NotSupportedException(); }
		}

		public void Dispose()
		{
			Dispose(true);
			System.GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			// After the first call the flag is set, so later Dispose calls leave the form alone.
			if (!disposed)
			{
				if (disposing)
				{
					form.Dispose();
				}
			}
			disposed = true;
		}
	}
}
