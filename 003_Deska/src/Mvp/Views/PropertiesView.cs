/*
 * Dockable view that shows a property grid under a bold label naming the type of the edited
 * object. Build creates both controls inside the container's content panel, so every other member
 * needs Build to have run. InitializeGrid and RefreshProperties post their work through the sync
 * context. ClearGrid and the modal-mode methods change the controls on the calling thread.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using log4net;
using System.Reflection;
using Deska.Infrastructure;
using Deska.Texo;
using Deska.Theming;

namespace Deska.Mvp.Views
{
    [SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly")]
    public class PropertiesView : DockableViewBase, IPropertiesView
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private IPropertyGrid propertyGrid;
        private readonly ITexoFactoryOfFactories texoFactoryOfFactories;

        [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        private readonly IThemeProvider themeProvider;

        [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        private readonly ISyncContext syncContext;
        private ILabel objectTypeLabel;

        public PropertiesView(ITexoFactoryOfFactories texoFactoryOfFactories, IThemeProvider themeProvider, ISyncContext syncContext)
        {
            if (log.IsDebugEnabled) log.DebugFormat("Creating PropertiesView on thread {0}", Thread.CurrentThread.ManagedThreadId);
            this.texoFactoryOfFactories = texoFactoryOfFactories;
            this.themeProvider = themeProvider;
            this.syncContext = syncContext;
        }

        public void ClearGrid()
        {
            propertyGrid.Clear();
            objectTypeLabel.Text = String.Empty;
        }

        /// <summary>
        /// Disabling the grid blocks edits while a modal task runs; ExitModalMode enables it again.
        /// </summary>
        public void EnterModalMode()
        {
            propertyGrid.IsEnabled = false;
        }

        public void ExitModalMode()
        {
            propertyGrid.IsEnabled = true;
        }

        /// <summary>
        /// Two separate posts: the grid is initialized with the presenter, then the label gets the
        /// presenter's ObjectTypeName.
        /// </summary>
        public void InitializeGrid(IEditorPresenter presenter)
        {
            syncContext.Post(() => propertyGrid.Initialize(presenter));
            syncContext.Post(() => objectTypeLabel.Text = presenter.ObjectTypeName);
        }

        public void RefreshProperties()
        {
            syncContext.Post(() => propertyGrid.Refresh());
        }

        public override void Build(IDockablePanel container)
        {
            // Base Build runs first, so the panel is attached and any stored geometry is replayed
            // before content is added.
            base.Build(container);
            var theme = themeProvider.Theme;
            var panel = container.PrepareContentPanel(this, "Properties", true);

            var factory = texoFactoryOfFactories.GetFactory();
            propertyGrid = factory.CreatePropertyGrid();
            propertyGrid.SetFont(theme.MainFontFamilyName, theme.MainFontSmallerSize, false);

            objectTypeLabel = factory.CreateLabel();
            // Vertical padding is a fifth of the main font size, rounded; for example, 10 gives 2
            // and 13 gives 2.6, so 3. Horizontal padding stays fixed at 2.
            int elementPadding = (int) Math.Round(theme.MainFontSize*0.2);
            objectTypeLabel.BackgroundColor = theme.ColorBackgroundLight;
            objectTypeLabel.ElementPadding = new Deska.Texo.Padding(2, elementPadding, 2, elementPadding);
            objectTypeLabel.MakeLeftCentered();
            objectTypeLabel.SetFont(theme.MainFontFamilyName, theme.MainFontSize, true);
            objectTypeLabel.IsTabbable = false;

            // Stacks the label and the grid vertically in the content panel.
            texoFactoryOfFactories.GetTexoLayout(panel).VerticalPanels(new ITexoGuiElement[]{objectTypeLabel, propertyGrid});
        }
    }
}
