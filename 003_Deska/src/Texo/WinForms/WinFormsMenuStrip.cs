/*
 * Wraps a WinForms menu strip, either a new MenuStripEx or one supplied by the caller, as a
 * non-fluid Texo element whose enabled state maps straight to the control. Disposing the wrapper
 * disposes the strip.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using Deska.Texo.WinForms.WinFormsEx;

namespace Deska.Texo.WinForms
{
	public class WinFormsMenuStrip : WinFormsTexoGuiElementBase, ITexoMenuStrip
	{
		private bool disposed;

		private MenuStrip menuStrip;

		public WinFormsMenuStrip()
		{
			menuStrip = new MenuStripEx();
		}

		public WinFormsMenuStrip(MenuStrip menuStrip)
		{
			this.menuStrip = menuStrip;
		}

		public override bool IsFluid
		{
			get { return false; }
			set { throw new NotSupportedException(); }
		}

		public override Control Control
		{
			get { return menuStrip; }
		}

		public bool IsEnabled
		{
			get { return menuStrip.Enabled; }
			set { menuStrip.Enabled = value; }
		}

		public MenuStrip MenuStrip
		{
			get { return menuStrip; }
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (!disposed) {
				if (disposing) {
					// The disposed flag ensures the strip is disposed at most once.
					if (menuStrip != null) {
						menuStrip.Dispose();
					}
				}
			}
			disposed = true;
		}
	}
}
