/*
 * Wraps a WinForms container, by default a new GroupBox, as a Texo group box whose Title is the
 * control's Text caption. Child elements are added by their native control. Disposing this wrapper
 * disposes the container, including one passed in through the second constructor.
 */
using System.Windows.Forms;

namespace Deska.Texo.WinForms
{
	public class WinFormsGroupBox : WinFormsTexoGuiElementBase, ITexoGroupBox
	{
		private bool disposed;

		private readonly Control panel;
		private bool isFluid = true;

		public WinFormsGroupBox()
		{
			panel = new GroupBox();
		}

		public WinFormsGroupBox(Control control)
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

		public string Title
		{
			get { return panel.Text; }
			set { panel.Text = value; }
		}

		public void AddElement(ITexoGuiElement element)
		{
			// The element must implement IWinFormsTexoGuiElement; any other element fails this
			// cast with InvalidCastException.
			panel.Controls.Add(((IWinFormsTexoGuiElement) element).Control);
		}

		public void Focus()
		{
			panel.Focus();
		}

		public void RemoveAllElements()
		{
			throw new System.NotSupportedException();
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
						// The disposed flag ensures the container is disposed at most once, even
						// if Dispose is called again.
						panel.Dispose();
					}
				}
			}
			disposed = true;
		}
	}
}
