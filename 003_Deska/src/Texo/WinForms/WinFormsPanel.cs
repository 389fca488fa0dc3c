/*
 * Wraps a WinForms container, by default a new Panel, as a Texo panel that is fluid unless told
 * otherwise. The second constructor lets existing containers, such as split-container halves, be
 * treated the same way. Elements are added by their native control, and RemoveAllElements clears
 * the child collection.
 */
using System.Windows.Forms;

namespace Deska.Texo.WinForms
{
	public class WinFormsPanel : WinFormsTexoGuiElementBase, ITexoPanel
	{
		private bool disposed;

		private readonly Control panel;
		private bool isFluid = true;

		public WinFormsPanel()
		{
			panel = new Panel();
		}

		public WinFormsPanel(Control control)
		{
			panel = control;
		}

		public override Control Control
		{
			get { return panel; }
		}

		public override bool IsFluid
		{
			get { return isFluid; }
			set { isFluid = value; }
		}

		public int X
		{
			get { return panel.Location.X; }
		}

		public int Y
		{
			get { return panel.Location.Y; }
		}

		public int Height
		{
			get { return panel.Height; }
		}

		public int Width
		{
			get { return panel.Width; }
		}

		public bool AutoSize
		{
			get { return panel.AutoSize; }
			set { panel.AutoSize = value; }
		}

		public void AddElement(ITexoGuiElement element)
		{
			// The element must implement IWinFormsTexoGuiElement; any other element fails this
			// cast with InvalidCastException.
			panel.Controls.Add(((IWinFormsTexoGuiElement)element).Control);
		}

		public void Focus()
		{
			panel.Focus();
		}

		public void RemoveAllElements()
		{
			panel.Controls.Clear();
		}

		public void Dispose()
		{
			Dispose(true);
			System.GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (!disposed)
			{
				if (disposing)
				{
					if (panel != null)
					{
						// This disposes the wrapped control even when it was supplied through the
						// second constructor.
						panel.Dispose();
					}
				}
			}
			disposed = true;
		}
	}
}
