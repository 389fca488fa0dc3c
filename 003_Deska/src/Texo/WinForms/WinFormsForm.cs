/*
 * Adapts a WinForms Form to the Texo form interface. Elements are added by taking their native
 * control, and position and size are read live from the form. The form is never fluid, and
 * disposal closes the window and then disposes it.
 */
using System.Windows.Forms;

namespace Deska.Texo.WinForms {

	public class WinFormsForm : WinFormsTexoGuiElementBase, ITexoForm {
		
		private bool disposed;
		private readonly Form form;

		public WinFormsForm(Form form) {
			this.form = form;
		}

		public override Control Control {
			get { return form; }
		}

		public Form Form {
			get { return form; }
		}

		public int X {
			get { return form.Location.X; }
		}

		public int Y {
			get { return form.Location.Y; }
		}

		public int Width {
			get { return form.Width; }
		}

		public bool AutoSize {
			get { return form.AutoSize; }
			set { form.AutoSize = value; }
		}

		public int Height {
			get { return form.Height; }
		}

		public override bool IsFluid {
			get { return false; }
			set { throw new System.NotSupportedException(); }
		}

		public void AddElement(ITexoGuiElement element) {
			// The element must derive from WinFormsTexoGuiElementBase; any other ITexoGuiElement
			// makes this cast throw InvalidCastException.
			form.Controls.Add(((WinFormsTexoGuiElementBase)element).Control);
		}

		public void Focus() {
			form.Focus();
		}

		public void RemoveAllElements() {
			throw new System.NotSupportedException();
		}

		#region ITexoForm Members

		public object NativeForm {
			get { return Control; }
		}

		public void Maximize() {
			form.WindowState = FormWindowState.Maximized;
		}

		#endregion

		public void Dispose() {
			Dispose(true);
			System.GC.SuppressFinalize(this);
		}

		/// <summary>
		/// The disposed flag turns a second call into a no-op, so the form is closed and disposed
		/// at most once.
		/// </summary>
		protected virtual void Dispose(bool disposing) {
			if (!disposed) {
				if (disposing) {
					form.Close();
					form.Dispose();
				}
			}
			disposed = true;
		}
	}
}
