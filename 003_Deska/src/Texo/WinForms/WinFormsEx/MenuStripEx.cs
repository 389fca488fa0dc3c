/*
 * Menu strip whose window procedure, after normal handling, passes every message to
 * WinFormsUIExtensions.ClickThroughWndProc. The helper gets the message by reference, so it runs
 * after, and can change, what the base handling set.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

namespace Deska.Texo.WinForms.WinFormsEx {
	[SuppressMessage("Microsoft.Security", "CA2123:OverrideLinkDemandsShouldBeIdenticalToBase")]
	[SuppressMessage("Microsoft.Naming", "CA1711:IdentifiersShouldNotHaveIncorrectSuffix")]
	public class MenuStripEx : MenuStrip {
		[SuppressMessage("Microsoft.Security", "CA2123:OverrideLinkDemandsShouldBeIdenticalToBase")]
		protected override void WndProc(ref Message m) {
			base.WndProc(ref m);
			WinFormsUIExtensions.ClickThroughWndProc(ref m);
		}
	}
}
