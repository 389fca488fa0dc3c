/*
 * Builds the main tabbed desktop window. Subclasses supply the native form, the split layout and
 * the tab panels, while this base adds the status strip, a hidden noticeboard panel and the
 * application menu, then initializes the views manager. Tab panels created through
 * CreateTabsForSubpanel are registered with the shared views manager and route key presses to the
 * shared keyboard handler. SplitDesktop must be assigned by the subclass before
 * CreateTabsForSubpanel runs, and MainForm stays null until SetMainForm is called.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using Valtenor.Common.Props;
using Deska.FluentWindows;
using Deska.Infrastructure;
using Deska.Texo;
using Deska.Texo.WinForms;
using Deska.Theming;

namespace Deska.Mvp
{
    public abstract class TabbedDesktopBase : IDesktop, IUserSettingsConsumer
    {
        public const string StoreKeyPrefix = "Desktop.";
        private bool disposed;
        private readonly ITabbedViewsManager viewsManager;
        private readonly IKeyboardHandler keyboardHandler;
        private readonly WinFormsMenuStrip applicationMenu;
        private readonly ITexoFactoryOfFactories texoFactoryOfFactories;
        private ITexoForm mainForm;
        private WinFormsPanel noticeboardPanel;
        private WinFormsStatusStrip statusStrip;
        private readonly IThemeProvider themeProvider;
        private ITexoSplitDesktop splitDesktop;


        /// <summary>
        /// The given MenuStrip is wrapped at once, so ApplicationMenu is usable before
        /// BuildDesktop. The keyboard handler is also given to the views manager, which wires it to
        /// floating panels.
        /// </summary>
        protected TabbedDesktopBase(ITabbedViewsManager viewsManager, MenuStrip applicationMenuStrip, IKeyboardHandler keyboardHandler, ITexoFactoryOfFactories texoFactoryOfFactories, IThemeProvider themeProvider)
        {
            this.viewsManager = viewsManager;
            this.keyboardHandler = keyboardHandler;
            this.applicationMenu = new WinFormsMenuStrip(applicationMenuStrip);
            this.texoFactoryOfFactories = texoFactoryOfFactories;
            this.themeProvider = themeProvider;

            viewsManager.AssignKeyboardHandler(keyboardHandler);
        }

        public abstract void PerformLayout();

        public abstract void RememberLayout();

        public abstract void ConsumeSettings(PropertiesSchemaBuilder schemaBuilder, IUserSettings settings);

        public abstract void PersistSettings(IUserSettings settings);

        /// <summary>
        /// Runs SetupForm first, because every later step attaches to the native form. The views
        /// manager is initialized last, after the split layout, status strip, noticeboard and menu
        /// exist.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public virtual void BuildDesktop()
        {
            var theme = themeProvider.Theme;

            var nativeForm = SetupForm();
            var mainFormPanel = new WinFormsPanel(nativeForm);
            // The layout wraps the whole form, and BuildSplitDesktop receives it to lay out the
            // split panels.
            var layout = texoFactoryOfFactories.GetTexoLayout(mainFormPanel );
            BuildSplitDesktop(layout);

            SetupStatusStrip(nativeForm);
            SetupNoticeboard(nativeForm, theme);
            
            SetupApplicationMenu(nativeForm);

            viewsManager.Initialize();
        }

        public ITexoForm MainForm
        {
            get { return mainForm; }
        }

        public ITexoMenuStrip ApplicationMenu
        {
            get { return applicationMenu; }
        }

        public ITexoPanel NoticeboardPanel
        {
            get { return noticeboardPanel; }
        }

        public ITexoStatusStrip StatusStrip
        {
            get { return statusStrip; }
        }

        private void SetupApplicationMenu(Form nativeForm)
        {
            var menuStrip = applicationMenu.MenuStrip;
            menuStrip.Name = "ApplicationMenu";
            menuStrip.Dock = DockStyle.Top;
            nativeForm.Controls.Add(menuStrip);
        }

        /// <summary>
        /// Docked at the top, capped at 150 high with a width cap of 10000, grows and shrinks with
        /// its content, scrolls, and starts hidden.
        /// </summary>
        private void SetupNoticeboard(Form nativeForm, Theme theme)
        {
            var builder = new ContainerControlBuilder(nativeForm);
            var panelBuilder = builder.AddPanel("Noticeboard", DockStyle.Top);
            panelBuilder.Font(theme.MainFontFamilyName, theme.MainFontSmallerSize);
            panelBuilder.MaxSize(10000, 150);
            panelBuilder.AutoSize(System.Windows.Forms.AutoSizeMode.GrowAndShrink).Hidden();
            panelBuilder.AutoScroll(true).BorderStyle(BorderStyle.Fixed3D);
            noticeboardPanel = new WinFormsPanel(panelBuilder.Control);
        }

        private void SetupStatusStrip(Form nativeForm)
        {
            var formBuilder = new FormBuilder(nativeForm);
            statusStrip = new WinFormsStatusStrip(formBuilder.AddStatusStrip().StatusStrip);
        }
        
        /// <summary>
        /// The only place mainForm is assigned, so MainForm returns null until this runs.
        /// </summary>
        public void SetMainForm(ITexoForm form)
        {
            mainForm = form;
        }

        protected abstract void BuildSplitDesktop(ITexoLayout layout);

        protected ITabbedViewsManager ViewsManager
        {
            get { return viewsManager; }
        }

        /// <summary>
        /// Must be assigned before CreateTabsForSubpanel, which indexes it by panel name.
        /// </summary>
        protected ITexoSplitDesktop SplitDesktop
        {
            get { return splitDesktop; }
            set { splitDesktop = value; }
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
                // The status strip and noticeboard exist only after BuildDesktop, hence the null
                // checks; the main form and split desktop are not disposed here.
                if (disposing)
                {
                    // Free other state (managed objects).
                    if (applicationMenu != null) applicationMenu.Dispose();
                    if (statusStrip != null) statusStrip.Dispose();
                    if (noticeboardPanel != null) noticeboardPanel.Dispose();
                }
                disposed = true;
            }
        }

        /// <summary>
        /// Creates the native form; BuildDesktop calls it first and hangs every other control off
        /// its result.
        /// </summary>
        protected abstract Form SetupForm();

        protected IThemeProvider ThemeProvider
        {
            get { return themeProvider; }
        }

        /// <summary>
        /// Turns a named split panel into a tabbed panel, registers it with the views manager under
        /// the same name, and sends its key presses to the keyboard handler. The name must be
        /// unique because the manager stores it with Dictionary.Add. showWhenOnlyOne sets whether
        /// the tab strip shows for a single tab.
        /// </summary>
        protected void CreateTabsForSubpanel(string panelName, bool showWhenOnlyOne)
        {
            var panel = splitDesktop[panelName];
            var tabbedPanel = texoFactoryOfFactories.GetTexoLayout(panel).AddTabbedPanel();
            tabbedPanel.ShowTabsWhenOnlyOne = showWhenOnlyOne;

            tabbedPanel.WhenKeyDown(OnKeyDownOnDockablePanels);
            viewsManager.AddTabbedPanel(panelName, tabbedPanel);
        }
        private void OnKeyDownOnDockablePanels(object sender, Deska.EventHandling.KeyPressedEventArgs e)
        {
            // The handler's return value decides whether the key press is marked as handled.
            e.Handled = keyboardHandler.HandleKey(e.Key, string.Empty);
        }
    }
}
