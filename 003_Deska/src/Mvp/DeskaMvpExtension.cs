/*
 * Registers the MVP infrastructure services in the TreasureChest container and offers a fluent API
 * for registering presenter and view pairs. Initialize must run first. It registers the services,
 * including the tabbed views manager, and then fetches that manager. The tabbed and floating
 * registration methods use the manager to record a preferred tab panel or a floating presenter.
 * Each registration method returns the extension itself, so calls can be chained.
 */
using TreasureChest;
using Deska.Texo;
using Deska.Infrastructure;
using Deska.Scripting;
using Deska.Texo.WinForms;
using Deska.Theming;
using Deska.Texo.Menus;
using Deska.Texo.WinForms.PropertyGridding;

namespace Deska.Mvp
{
    public class DeskaMvpExtension : ChestExtensionBase
    {
        /// <summary>
        /// Assigned at the end of Initialize. TabbedSingletonView and FloatingSingletonView
        /// dereference it, so calling them before Initialize throws a NullReferenceException.
        /// </summary>
        private ITabbedViewsManager viewsManager;

        public override void Initialize(IChestMaster chest)
        {
            base.Initialize(chest);

            // register services with the container
            Chest.RegisterAssemblyOf<IDialogsRunner>();
            Chest.Add<ITypeConvertersRegistry>();

            Chest.AddFactory<ITexoFactoryOfFactories>()
                    .AddFactory<ITexoAutoFactory>()
                    ;


            // One Add call can map several service interfaces to one implementation; here
            // IViewsManager and ITabbedViewsManager both resolve to TabbedViewsManager.
            Chest.Add<IClipboard>()
                .Add<IDialogsRunner, DialogsRunner>()
                .Add<IKeyboardHandler>()
                .Add<ISyncContext, SyncContextWrapper>()
                .Add<IViewsManager, ITabbedViewsManager, TabbedViewsManager>()
                .Add<ITexoFactory, WinFormsTexoFactory>()
                .Add<IThemeProvider, ThemeProvider>()
                .Add<Theme>();

            // These use AddTransient, the same call DialogView, DocumentView and MainForm use,
            // unlike the Add used by the SingletonView methods.
            Chest.AddTransient<IScriptWriter>()
                .AddTransient<ITexoLayout, WinFormsTexoLayout>()
                .AddTransient<IApplicationMenuController>()
                .AddTransient<IContextMenuController>()
                ;
            // Must follow the ITabbedViewsManager registration above; the tabbed and floating
            // registration methods configure this instance.
            viewsManager = Chest.Fetch<ITabbedViewsManager>().Instance;
        }

        /// <summary>
        /// Registers the main application view implementation and its presenter, both through
        /// AddTransient; TPresenter must derive from MainAppPresenterBase over the same TView.
        /// </summary>
        public DeskaMvpExtension MainForm<TPresenter, TView, TViewImpl>()
            where TPresenter : MainAppPresenterBase<TView>
            where TView : IMainAppView
            where TViewImpl : class, TView
        {
            Chest.AddTransient<TView, TViewImpl>().AddTransient<TPresenter>();
            return this;
        }

        /// <summary>
        /// Registers a non-dockable screen presenter and its view with Add, without involving the
        /// views manager.
        /// </summary>
        public DeskaMvpExtension SingletonView<TPresenter, TView, TViewImpl>()
            where TPresenter : ScreenPresenterBase<TView>
            where TView : IView
            where TViewImpl : class, TView
        {
            Chest.Add<TView, TViewImpl>().Add<TPresenter>();
            return this;
        }

        /// <summary>
        /// Same as the one-view form, but the single view implementation is registered under both
        /// TView1 and TView2, while the presenter is typed over TView1 only.
        /// </summary>
        public DeskaMvpExtension SingletonView<TPresenter, TView1, TView2, TViewImpl>()
            where TPresenter : ScreenPresenterBase<TView1>
            where TView1 : IView
            where TView2 : IView
            where TViewImpl : class, TView1, TView2
        {
            Chest.Add<TView1, TView2, TViewImpl>().Add<TPresenter>();
            return this;
        }

        /// <summary>
        /// Registers a dockable view and presenter and records preferredTabPanel for the presenter
        /// type, which TabbedViewsManager looks up among its tabbed panels when building the view.
        /// The preference is stored with Dictionary.Add, so registering the same presenter twice
        /// throws.
        /// </summary>
        public DeskaMvpExtension TabbedSingletonView<TPresenter, TView, TViewImpl>(string preferredTabPanel)
            where TPresenter : DockablePresenterBase<TView>
            where TView : IDockableView
            where TViewImpl : class, TView
        {
            Chest.Add<TView, TViewImpl>().Add<TPresenter>();
            viewsManager.SetTabPreference<TPresenter>(preferredTabPanel);
            return this;
        }

        /// <summary>
        /// Like the three-argument form, but the view implementation is also registered under
        /// TService.
        /// </summary>
        public DeskaMvpExtension TabbedSingletonView<TPresenter, TView, TService, TViewImpl>(string preferredTabPanel)
            where TPresenter : DockablePresenterBase<TView>
            where TView : IDockableView
            where TViewImpl : class, TView, TService
        {
            Chest.Add<TView, TService, TViewImpl>().Add<TPresenter>();
            viewsManager.SetTabPreference<TPresenter>(preferredTabPanel);
            return this;
        }

        /// <summary>
        /// Marks the presenter type as floating; TabbedViewsManager.Initialize then builds it into
        /// a new floating panel instead of a tab.
        /// </summary>
        public DeskaMvpExtension FloatingSingletonView<TPresenter, TView, TViewImpl>()
            where TPresenter : DockablePresenterBase<TView>
            where TView : IDockableView
            where TViewImpl : class, TView
        {
            Chest.Add<TView, TViewImpl>().Add<TPresenter>();
            viewsManager.RegisterFloatingPresenter<TPresenter>();
            return this;
        }

        public DeskaMvpExtension FloatingSingletonView<TPresenter, TAdditionalService, TView, TViewImpl>()
            where TPresenter : DockablePresenterBase<TView>, TAdditionalService
            where TView : IDockableView
            where TViewImpl : class, TView
        {
            // The presenter is registered under both TPresenter and TAdditionalService, with
            // TPresenter as its implementation.
            Chest.Add<TView, TViewImpl>().Add<TPresenter, TAdditionalService, TPresenter>();
            viewsManager.RegisterFloatingPresenter<TPresenter>();
            return this;
        }
        
        /// <summary>
        /// Dialog views and presenters are registered through AddTransient, unlike the dockable
        /// singletons.
        /// </summary>
        public DeskaMvpExtension DialogView<TPresenter, TView, TViewImpl>()
            where TPresenter : DialogPresenterBase<TView>
            where TView : IDialogView
            where TViewImpl : class, TView
        {
            Chest.AddTransient<TView, TViewImpl>()
                .AddTransient<TPresenter>();
            return this;
        }

        /// <summary>
        /// Here the presenter is resolved through an interface, with TPresenterImpl as its
        /// implementation.
        /// </summary>
        public DeskaMvpExtension DialogView<TPresenter, TPresenterImpl, TView, TViewImpl>()
            where TPresenter : IDialogPresenter
            where TPresenterImpl : class, TPresenter
            where TView : IDialogView
            where TViewImpl : class, TView
        {
            Chest.AddTransient<TView, TViewImpl>()
                .AddTransient<TPresenter, TPresenterImpl>();
            return this;
        }

        /// <summary>
        /// Document presenters are registered through AddTransient; TabbedViewsManager.ShowDocument
        /// fetches one for each document ID not already shown.
        /// </summary>
        public DeskaMvpExtension DocumentView<TPresenter, TView, TViewImpl>()
            where TPresenter : IDocumentPresenter
            where TView : IDocumentView
            where TViewImpl : class, TView
        {
            Chest.AddTransient<TView, TViewImpl>()
                .AddTransient<TPresenter>();
            return this;
        }

    }
}
