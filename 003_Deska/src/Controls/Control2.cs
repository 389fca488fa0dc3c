/*
 * Scrollable control with auto-scroll on and a fixed 500 by 500 pixel scroll area.
 */
namespace Deska.Controls
{
	using System.Windows.Forms;

	public class Control2: ScrollableControl
	{
		public Control2()
		{
			AutoScroll = true;
			AutoScrollMinSize = new System.Drawing.Size(500, 500);
		}
	}
}
