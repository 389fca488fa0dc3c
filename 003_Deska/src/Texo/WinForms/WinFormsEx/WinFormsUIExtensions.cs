using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

namespace Deska.Texo.WinForms.WinFormsEx {
	/// <summary>
	/// Window message helpers for WinForms controls.
	/// </summary>
	public static class WinFormsUIExtensions {
		const int WM_MOUSEACTIVATE = 0x21;
		const int MA_ACTIVATE = 1;
		const int MA_ACTIVATEANDEAT = 2;

		/// <summary>
		/// Call after base.WndProc: when a click on an inactive window activates it and the strip
		/// would swallow that click, the click is passed on, so one click both activates the window
		/// and opens the menu.
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1045:DoNotPassTypesByReference", MessageId = "0#")]
		public static void ClickThroughWndProc(ref Message m) {
			if (m.Msg == WM_MOUSEACTIVATE && m.Result == (IntPtr)MA_ACTIVATEANDEAT)
				m.Result = (IntPtr)MA_ACTIVATE;
		}
	}
}
