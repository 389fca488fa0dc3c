/*
 * Builds a tabbed container: an outer panel holds a tab strip docked at the top and a content
 * panel filling the rest, with one content child per tab. PrepareContentPanel adds a hidden
 * content panel and its tab together, and RemoveTab removes both at the same index, so the tab at
 * index i and contentSuperPanel.Controls[i] belong to the same view. Activation, deactivation and
 * removal all find content by that shared index. Events from the tab strip show or hide content
 * and report activation through the WhenTabActivated callback. Closing a tab removes both parts,
 * raises TabClosed and then tells the view to close.
 */
#region Using Directives

using System.Diagnostics.CodeAnalysis;

#endregion

namespace Deska.Texo.WinForms
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using System.Windows.Forms;

    using Deska.Controls.GarbenorTabs;
    using Deska.EventHandling;
    using Deska.Mvp;
    using Deska.Theming;
    using Valtenor.Common.Events;

    using log4net;

    #endregion

    public class WinFormsTabbedPanel : WinFormsTexoGuiElementBase, ITexoTabbedPanel
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private readonly ITexoFactory texoFactory;

        private List<Object> tabContentPanels = new List<Object>();

        private Panel contentSuperPanel;

        private bool disposed;

        /// <summary>
        /// Set by WhenKeyDown. While it is null, key presses on the tab strip are logged but not
        /// forwarded.
        /// </summary>
        private EventHandler<KeyPressedEventArgs> keyDownHandler;

        private Panel outerPanel;

        /// <summary>
        /// Set by WhenTabActivated. While it is null, activating a tab only shows its content.
        /// </summary>
        private Action<object> tabActivatedAction;

        private GarbenorTabsFlowPanel tabFlowPanel;

        public WinFormsTabbedPanel(ITexoFactory texoFactory, IThemeProvider themeProvider)
        {
            this.texoFactory = texoFactory;
            this.outerPanel = new Panel();
            this.outerPanel.Tag = this;
            this.outerPanel.Dock = DockStyle.Fill;

            this.tabFlowPanel = new GarbenorTabsFlowPanel(this.texoFactory, themeProvider.Theme);
            this.tabFlowPanel.Dock = DockStyle.Top;
            // These strip events drive all content visibility and closing, so they must be
            // attached before any tab is added.
            this.tabFlowPanel.TabActivated += this.OnTabActivated;
            this.tabFlowPanel.TabDeactivated += this.OnTabDeactivated;
            this.tabFlowPanel.TabCloseButtonClick += this.OnTabCloseButtonClicked;
            this.tabFlowPanel.KeyDown += this.OnTabFlowPanelKeyDown;

            this.contentSuperPanel = new Panel();
            this.contentSuperPanel.Dock = DockStyle.Fill;
            // The content panel is added before the tab strip. WinForms docks the last added
            // control first, so the strip claims its top band and the Fill panel takes the space
            // that remains.
            this.outerPanel.Controls.Add(this.contentSuperPanel);
            this.outerPanel.Controls.Add(this.tabFlowPanel);
        }

        public event GenericEventHandler<IDockableView> TabClosed;

        public override bool IsFluid
        {
            get { return true; }
            set { throw new NotImplementedException(); }
        }

        public bool ShowTabsWhenOnlyOne
        {
            get { return this.tabFlowPanel.ShowTabsWhenOnlyOne; }
            set { this.tabFlowPanel.ShowTabsWhenOnlyOne = value; }
        }

        public override Control Control
        {
            get { return this.outerPanel; }
        }

        public int X
        {
            get { return this.outerPanel.Location.X; }
        }

        public int Y
        {
            get { return this.outerPanel.Location.Y; }
        }

        public int Height
        {
            get { return this.outerPanel.Height; }
        }

        public int Width
        {
            get { return this.outerPanel.Width; }
        }

        public bool AutoSize
        {
            get { return this.outerPanel.AutoSize; }
            set { this.outerPanel.AutoSize = value; }
        }

        public void AddElement(ITexoGuiElement element)
        {
            throw new NotSupportedException();
        }

        public void Focus()
        {
            this.outerPanel.Focus();
        }

        public void RemoveAllElements()
        {
            throw new NotImplementedException();
        }

        public void ActivateView(object view)
        {
            // view must be the tag that was given to PrepareContentPanel, because tabs are found
            // by that tag.
            int index = this.tabFlowPanel.FindTabIndexByTag(view);
            this.tabFlowPanel.ActivateTab(index);
        }

        public void CloseView(object view)
        {
            // The HasTag check makes closing a view that has no tab here a no-op.
            if (this.tabFlowPanel.HasTag(view))
            {
                this.RemoveTab(this.tabFlowPanel.FindTabIndexByTag(view));
            }
        }

        public void Move(int x, int y, int width, int height)
        {
            throw new NotSupportedException();
        }

        public void ActivateTabByTitle(string tabTitle)
        {
            int index = this.tabFlowPanel.FindTabIndexByTitle(tabTitle);
            this.tabFlowPanel.ActivateTab(index);
        }

        /// <summary>
        /// The content panel starts hidden and becomes visible only when OnTabActivated runs for
        /// its tab. It is added to contentSuperPanel just before its tab is added, so both
        /// collections grow in step. The factory must return a WinFormsPanel, or the cast throws.
        /// </summary>
        public ITexoPanel PrepareContentPanel(object tag, string panelTitle, bool canBeClosed)
        {
            var wfPanel = (WinFormsPanel)this.texoFactory.CreatePanel();
            ITexoPanel panel = wfPanel;
            panel.IsVisible = false;
            this.tabContentPanels.Add(wfPanel);
            wfPanel.Control.Dock = DockStyle.Fill;
            this.contentSuperPanel.Controls.Add(wfPanel.Control);

            // The tag is stored on the tab button. RemoveTab later casts it to IDockableView, so
            // tags for tabs that may be closed must implement that interface.
            this.tabFlowPanel.AddTab(panelTitle, tag, canBeClosed);

            return panel;
        }

        public void SetContentPanelIcon(string iconResourceId)
        {
        }

        /// <summary>
        /// Removes the tab, then the content control at the same index, which is disposed; the view
        /// is taken from the tab button fetched before removal. TabClosed fires while the view is
        /// still open, and CloseView runs last. For example, with tabs A, B and C, RemoveTab(1)
        /// drops B's tab and Controls[1], leaving A and C at indexes 0 and 1 in both collections.
        /// </summary>
        public void RemoveTab(int tabIndex)
        {
            var tabButton = this.tabFlowPanel.GetTab(tabIndex);
            this.tabFlowPanel.RemoveTab(tabIndex);
            var removedControl = this.contentSuperPanel.Controls[tabIndex];
            this.contentSuperPanel.Controls.RemoveAt(tabIndex);
            removedControl.Dispose();
            var removedView = (IDockableView)tabButton.Tag;
            if (this.TabClosed != null)
            {
                this.TabClosed(this, new EventArgs<IDockableView>(removedView));
            }

            removedView.CloseView();
        }

        public void SetContentPanelTitle(object tag, string panelTitle)
        {
            int index = this.tabFlowPanel.FindTabIndexByTag(tag);
            // Only the tab caption changes; the content panel is left untouched.
            this.tabFlowPanel.GetTab(index).Text = panelTitle;
        }

        public void WhenClosed(Action closedAction)
        {
        }

        /// <summary>
        /// Each call replaces the stored handler; OnTabFlowPanelKeyDown forwards each key press to it
        /// once.
        /// </summary>
        public void WhenKeyDown(EventHandler<KeyPressedEventArgs> handler)
        {
            this.keyDownHandler = handler;
        }

        public void WhenTabActivated(Action<object> action)
        {
            // Replaces any earlier action. It receives the tag of each tab that is activated.
            this.tabActivatedAction = action;
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only outerPanel is disposed. Disposing a WinForms control also disposes its child
        /// controls, so the tab strip and the content panels are released with it.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2213:DisposableFieldsShouldBeDisposed", MessageId = "contentSuperPanel"
            )]
        [SuppressMessage("Microsoft.Usage", "CA2213:DisposableFieldsShouldBeDisposed", MessageId = "tabFlowPanel")]
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing && this.outerPanel != null)
                {
                    this.outerPanel.Dispose();
                }

                this.disposed = true;
            }
        }

        /// <summary>
        /// Wraps the KeyData in KeyPressedEventArgs and copies Handled back afterwards, so the
        /// handler can mark the key as consumed for WinForms.
        /// </summary>
        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (this.keyDownHandler != null)
            {
                var mvcEventArgs = new KeyPressedEventArgs(e.KeyData);
                this.keyDownHandler(sender, mvcEventArgs);
                e.Handled = mvcEventArgs.Handled;
            }
        }

        private void OnTabActivated(object sender, GarbenorTabsFlowEventArgs e)
        {
            // Uses the index shared by tabs and content children to show the panel that belongs to
            // the activated tab.
            this.contentSuperPanel.Controls[e.TabIndex].Visible = true;

            if (this.tabActivatedAction != null)
            {
                this.tabActivatedAction(this.tabFlowPanel.GetTab(e.TabIndex).Tag);
            }
        }

        private void OnTabCloseButtonClicked(object sender, GarbenorTabsFlowEventArgs e)
        {
            this.RemoveTab(e.TabIndex);
        }

        private void OnTabDeactivated(object sender, GarbenorTabsFlowEventArgs e)
        {
            // Hides the content of the tab being left, so that only the active tab's panel is
            // visible.
            this.contentSuperPanel.Controls[e.TabIndex].Visible = false;
        }

        private void OnTabFlowPanelKeyDown(object sender, KeyEventArgs e)
        {
            // The IsDebugEnabled check skips the logging call when debug output is off.
            if (log.IsDebugEnabled)
            {
                log.Debug("OnTabFlowPanelKeyDown");
            }

            this.OnKeyDown(sender, e);
        }
    }
}
