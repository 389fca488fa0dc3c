using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Deska.Texo.WinForms
{
	/// <summary>
	/// Wraps a ContextMenuStrip; the context menu controller fills NativeMenu with the items.
	/// </summary>
	public class WinFormsContextMenu : ITexoContextMenu
	{
		private bool disposed;
		private readonly ContextMenuStrip menu = new ContextMenuStrip();

		public ContextMenuStrip NativeMenu
		{
			get { return menu; }
		}

		/// <summary>
		/// The control must be a WinForms Control, otherwise the cast throws.
		/// </summary>
		public void AssignToControl(object control)
		{
			((Control)control).ContextMenuStrip = menu;
		}

		public void WhenOpeningDo(Action<CancelEventArgs> openingAction)
		{
			menu.Opening += (sender, e) => openingAction(e);
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (!disposed)
			{
				if (disposing)
				{
					menu.Dispose();
				}
			}
			disposed = true;
		}
	}
}
