namespace Deska.Controls.GarbenorTabs
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Windows.Forms;

	using Deska.Texo;
	using Deska.Theming;

	/// <summary>
	/// Tab strip: a row of tab labels, each carrying a tag and, when it can be closed, a close
	/// button. At most one tab is active; tab indexes follow the order the tabs were added, less the
	/// removed ones.
	/// </summary>
	public class GarbenorTabsFlowPanel : FlowLayoutPanel
	{
		private const int CloseButtonSpace = 18;

		private readonly ITexoFactory texoFactory;
		private readonly Theme theme;
		private readonly List<Label> tabs = new List<Label>();
		private int activeTabIndex = -1;
		private bool showTabsWhenOnlyOne = true;

		public GarbenorTabsFlowPanel(ITexoFactory texoFactory, Theme theme)
		{
			this.texoFactory = texoFactory;
			this.theme = theme;

			AutoSize = true;
			AutoSizeMode = AutoSizeMode.GrowAndShrink;
			WrapContents = true;
			Margin = new System.Windows.Forms.Padding(0);
			// Selectable, so a clicked strip takes the focus and its KeyDown reports keys.
			SetStyle(ControlStyles.Selectable, true);
			TabStop = true;
			UpdateVisibility();
		}

		public event EventHandler<GarbenorTabsFlowEventArgs> TabActivated;

		public event EventHandler<GarbenorTabsFlowEventArgs> TabDeactivated;

		public event EventHandler<GarbenorTabsFlowEventArgs> TabCloseButtonClick;

		/// <summary>
		/// When false, the strip is hidden while it holds a single tab. An empty strip is always
		/// hidden.
		/// </summary>
		public bool ShowTabsWhenOnlyOne
		{
			get { return showTabsWhenOnlyOne; }
			set
			{
				showTabsWhenOnlyOne = value;
				UpdateVisibility();
			}
		}

		/// <summary>
		/// Adds an inactive tab at the end.
		/// </summary>
		public void AddTab(string title, object tag, bool canBeClosed)
		{
			var tab = new Label();
			tab.Text = title;
			tab.Tag = tag;
			tab.AutoSize = true;
			tab.BorderStyle = BorderStyle.FixedSingle;
			tab.Font = new Font(theme.MainFontFamilyName, theme.MainFontSize);
			tab.Margin = new System.Windows.Forms.Padding(0, 2, 2, 0);
			tab.Padding = new System.Windows.Forms.Padding(4, 3, canBeClosed ? CloseButtonSpace : 4, 3);
			tab.BackColor = SystemColors.Control;
			tab.Click += OnTabClick;

			if (canBeClosed)
			{
				var closeButton = new CloseButton(texoFactory, theme);
				closeButton.Click += OnCloseButtonClick;
				tab.Controls.Add(closeButton);
				// The button sits at the right end of the label, in the space its padding leaves.
				tab.SizeChanged += (sender, e) => PlaceCloseButton(tab, closeButton);
				PlaceCloseButton(tab, closeButton);
			}

			tabs.Add(tab);
			Controls.Add(tab);
			UpdateVisibility();
		}

		/// <summary>
		/// Deactivates the active tab, if another one, and activates the given one. Activating the
		/// active tab again does nothing.
		/// </summary>
		public void ActivateTab(int tabIndex)
		{
			if (tabIndex == activeTabIndex)
			{
				return;
			}

			// Throws ArgumentOutOfRangeException for an index with no tab.
			var tab = tabs[tabIndex];
			if (activeTabIndex >= 0)
			{
				var previousIndex = activeTabIndex;
				tabs[previousIndex].BackColor = SystemColors.Control;
				activeTabIndex = -1;
				Raise(TabDeactivated, previousIndex);
			}

			activeTabIndex = tabIndex;
			tab.BackColor = Color.FromArgb(theme.ColorBackgroundLight);
			Raise(TabActivated, tabIndex);
		}

		/// <summary>
		/// Removing the active tab first activates its left neighbour, or the right one for the
		/// first tab, so the indexes in the events still match the tabs as they were.
		/// </summary>
		public void RemoveTab(int tabIndex)
		{
			var tab = tabs[tabIndex];
			if (tabIndex == activeTabIndex)
			{
				if (tabs.Count > 1)
				{
					ActivateTab(tabIndex > 0 ? tabIndex - 1 : tabIndex + 1);
				}
				else
				{
					activeTabIndex = -1;
					Raise(TabDeactivated, tabIndex);
				}
			}

			tabs.RemoveAt(tabIndex);
			Controls.Remove(tab);
			tab.Dispose();
			if (activeTabIndex > tabIndex)
			{
				activeTabIndex--;
			}

			UpdateVisibility();
		}

		public Control GetTab(int tabIndex)
		{
			return tabs[tabIndex];
		}

		/// <summary>
		/// Returns -1 when no tab carries the tag.
		/// </summary>
		public int FindTabIndexByTag(object tag)
		{
			return tabs.FindIndex(x => x.Tag == tag);
		}

		/// <summary>
		/// Returns -1 when no tab has the title.
		/// </summary>
		public int FindTabIndexByTitle(string title)
		{
			return tabs.FindIndex(x => x.Text == title);
		}

		public bool HasTag(object tag)
		{
			return FindTabIndexByTag(tag) >= 0;
		}

		private static void PlaceCloseButton(Label tab, CloseButton closeButton)
		{
			closeButton.Location = new Point(
				tab.ClientSize.Width - CloseButtonSpace + 1,
				(tab.ClientSize.Height - closeButton.Height) / 2);
		}

		private void OnTabClick(object sender, EventArgs e)
		{
			Focus();
			ActivateTab(tabs.IndexOf((Label)sender));
		}

		private void OnCloseButtonClick(object sender, EventArgs e)
		{
			var tabIndex = tabs.IndexOf((Label)((Control)sender).Parent);
			Raise(TabCloseButtonClick, tabIndex);
		}

		private void Raise(EventHandler<GarbenorTabsFlowEventArgs> handler, int tabIndex)
		{
			if (handler != null)
			{
				handler(this, new GarbenorTabsFlowEventArgs(tabIndex));
			}
		}

		private void UpdateVisibility()
		{
			Visible = tabs.Count > 1 || (tabs.Count == 1 && showTabsWhenOnlyOne);
		}
	}
}
