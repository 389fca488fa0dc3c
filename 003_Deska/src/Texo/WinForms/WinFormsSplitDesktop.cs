/*
 * Keeps two name-indexed registries. Content panels are stored by exact name, while split panels
 * are stored by location lowercased with the invariant culture, so "Left" and "left" find the same
 * split panel. Adding a duplicate key throws ArgumentException, and looking up an unknown key
 * throws KeyNotFoundException.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace Deska.Texo.WinForms
{
	public class WinFormsSplitDesktop : ITexoSplitDesktop
	{
		private Dictionary<string, ITexoPanel> contentPanels = new Dictionary<string, ITexoPanel>();
		private Dictionary<string, ITexoSplitPanel> splitPanels = new Dictionary<string, ITexoSplitPanel>();

		public ITexoPanel this[string contentPanelName]
		{
			get { return contentPanels[contentPanelName]; }
		}

		public void AddContentPanel(string panelName, ITexoPanel panel)
		{
			contentPanels.Add(panelName, panel);
		}

		public void AddSplitPanel(string panelLocation, ITexoSplitPanel panel)
		{
			splitPanels.Add(panelLocation.ToLowerInvariant(), panel);
		}

		public ITexoSplitPanel GetSplitPanel(string panelLocation)
		{
			return splitPanels[panelLocation.ToLowerInvariant()];
		}
	}
}
