/*
 * Event arguments carrying one read-only tab index, fixed at construction.
 */
namespace Deska.Controls.GarbenorTabs
{
	using System;

	public class GarbenorTabsFlowEventArgs: EventArgs
	{
		private int tabIndex;

		public GarbenorTabsFlowEventArgs(int tabIndex)
		{
			this.tabIndex = tabIndex;
		}

		public int TabIndex
		{
			get { return tabIndex; }
		}
	}
}
