/*
 * Tracks which dockable presenters and documents are on screen, and places their views in named
 * tabbed panels or in new floating panels. Tab preferences, floating presenter types and tabbed
 * panels must be registered before Initialize and before views are shown, because building a view
 * looks them up. Screen presenters are built once and afterwards only activated. Document
 * presenters are keyed by document ID, so showing an open document reuses its presenter, and
 * closing its view removes the entry.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using TreasureChest;
using Valtenor.Common.Documents;
using Valtenor.Common.Events;
using Deska.Texo;
using Deska.Infrastructure;
using Deska.EventHandling;

namespace Deska.Mvp
{
    public class TabbedViewsManager : ITabbedViewsManager
    {
        /// <summary>
        /// Panel name used when a presenter has no tab preference; a tabbed panel with this name
        /// must be added, or the lookup throws KeyNotFoundException.
        /// </summary>
        public const string MainPanel = "Main";
        private readonly IChestMaster chest;
        private IKeyboardHandler keyboardHandler;
        private ITexoFactoryOfFactories texoFactoryOfFactories;

        /// <summary>
        /// Maps a document ID to its presenter; filled by ShowDocument and trimmed when a document
        /// presenter's view closes.
        /// </summary>
        private Dictionary<string, object> documentsShown = new Dictionary<string, object>();
        private HashSet<Type> floatingPresenters = new HashSet<Type>();
        private Dictionary<Type, string> preferredTabs = new Dictionary<Type, string>();
        private Dictionary<string, ITexoTabbedPanel> tabbedPanels = new Dictionary<string, ITexoTabbedPanel>();
        /// <summary>
        /// Keyed by the presenter's runtime type; nothing in this class removes entries.
        /// </summary>
        private Dictionary<Type, IDockablePresenter> viewsBuilt = new Dictionary<Type, IDockablePresenter>();

        public TabbedViewsManager(IChestMaster chest, ITexoFactoryOfFactories texoFactoryOfFactories)
        {
            this.chest = chest;
            this.texoFactoryOfFactories = texoFactoryOfFactories;
        }

        public void Initialize()
        {
            BuildAllFloatingPresenters();
        }

        /// <summary>
        /// Resolves the presenter from the container without building or activating its view.
        /// </summary>
        public TPresenter GetView<TPresenter>()
            where TPresenter : IScreenPresenter
        {
            var instance = chest.Fetch<TPresenter>().Instance;
            return instance;
        }

        /// <summary>
        /// A non-dockable presenter is returned as is. A dockable one is built into its panel on
        /// first show and only activated after that. The check uses the runtime type, the key
        /// BuildView stores.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily")]
        public TPresenter ShowView<TPresenter>()
            where TPresenter : IScreenPresenter
        {
            TPresenter screenPresenter = chest.Fetch<TPresenter>().Instance;
            Type type = screenPresenter.GetType();
            if (viewsBuilt.ContainsKey(type))
            {
                ((IDockablePresenter)screenPresenter).Activate();
                return screenPresenter;
            }

            var dockablePresenter = screenPresenter as IDockablePresenter;
            if (dockablePresenter != null)
            {
                var presenter = BuildView(screenPresenter);
                presenter.Activate();
            }
            return screenPresenter;
        }

        [SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily")]
        public TPresenter ShowDocument<TPresenter>(IDocument document, Action<TPresenter> customizationAction)
            where TPresenter : class, IDocumentPresenter
        {
            TPresenter documentPresenter = null;
            // Linear search of the open documents by ID. A match receives the new document
            // instance, and it must be a TPresenter or the cast throws.
            foreach (var item in documentsShown)
            {
                if (item.Key == document.DocumentId)
                {
                    documentPresenter = (TPresenter)item.Value;
                    documentPresenter.SetDocument(document);
                    break;
                }
            }
            if (documentPresenter == null)
            {
                documentPresenter = chest.Fetch<TPresenter>().Instance;
                {
                    var dockablePresenter = documentPresenter as IDockablePresenter;
                    if (dockablePresenter != null)
                    {
                        IDockablePresenter presenter = dockablePresenter;
                        IDockablePanel panel;
                        // Same placement rule as BuildView; document presenters are not added to
                        // viewsBuilt.
                        if (!floatingPresenters.Contains(documentPresenter.GetType()))
                        {
                            string panelName = MainPanel;
                            if (preferredTabs.ContainsKey(typeof(TPresenter)))
                            {
                                panelName = preferredTabs[typeof(TPresenter)];
                            }
                            panel = tabbedPanels[panelName];
                        }
                        else
                        {
                            panel = texoFactoryOfFactories.GetFactory().CreateFloatingPanel();
                        }
                        presenter.Build(panel);
                        presenter.ViewClosed += OnViewPanelClosed;
                    }
                }
                // A new presenter gets the document, then BeforeShow, then the optional
                // customization action, and only then is recorded under the document ID.
                documentPresenter.SetDocument(document);
                documentPresenter.BeforeShow();
                if (customizationAction != null) customizationAction(documentPresenter);
                documentsShown.Add(document.DocumentId, documentPresenter);
            }
            {
                // Reused and new dockable presenters are both activated.
                var dockablePresenter = documentPresenter as IDockablePresenter;
                if (dockablePresenter != null)
                {
                    IDockablePresenter presenter = dockablePresenter;
                    presenter.Activate();
                }
            }
            return documentPresenter;
        }

        /// <summary>
        /// Looks up by typeof(TPresenter), so it finds a view only when TPresenter is the concrete
        /// type BuildView stored it under; otherwise nothing happens.
        /// </summary>
        public void HideView<TPresenter>()
            where TPresenter : IScreenPresenter
        {
            var type = typeof(TPresenter);
            if (viewsBuilt.ContainsKey(type))
            {
                viewsBuilt[type].Hide();
            }
        }

        /// <summary>
        /// Dictionary.Add rejects an existing key, so adding a duplicate panel name throws.
        /// </summary>
        public void AddTabbedPanel(string panelName, ITexoTabbedPanel panel)
        {
            tabbedPanels.Add(panelName, panel);
        }

        public void AssignKeyboardHandler(IKeyboardHandler keyboardHandler)
        {
            this.keyboardHandler = keyboardHandler;
        }

        public ITexoTabbedPanel GetTabbedPanel(string panelName)
        {
            return tabbedPanels[panelName];
        }

        public void RegisterFloatingPresenter<TPresenter>()
            where TPresenter : IDockablePresenter
        {
            floatingPresenters.Add(typeof(TPresenter));
        }

        /// <summary>
        /// Keyed by presenter type; a second preference for the same type throws.
        /// </summary>
        public void SetTabPreference<TPresenter>(string preferredTabPanel)
        {
            preferredTabs.Add(typeof(TPresenter), preferredTabPanel);
        }

        /// <summary>
        /// Run by Initialize, so each floating presenter registered before then is built once into
        /// its own floating panel; the lease is disposed after each build.
        /// </summary>
        private void BuildAllFloatingPresenters()
        {
            foreach (Type presenterType in floatingPresenters)
            {
                using (Lease<object> lease = (Lease<object>)chest.Fetch(presenterType))
                {
                    BuildView((IPresenter)lease.Instance);
                }
            }
        }

        /// <summary>
        /// Floating presenters, matched by runtime type, get a new floating panel wired to the
        /// keyboard handler. Others go to the panel named by their tab preference, looked up by the
        /// static TPresenter, or to MainPanel if they have none. For example, with preference
        /// "Right" for presenter P, ShowView&lt;P&gt;() builds into tabbedPanels["Right"].
        /// </summary>
        private IDockablePresenter BuildView<TPresenter>(TPresenter presenter)
            where TPresenter : IPresenter
        {
            Type type = presenter.GetType();
            IDockablePresenter dockablePresenter = (IDockablePresenter)presenter;
            IDockablePanel panel;
            if (!floatingPresenters.Contains(presenter.GetType()))
            {
                string panelName = MainPanel;
                if (preferredTabs.ContainsKey(typeof(TPresenter)))
                {
                    panelName = preferredTabs[typeof(TPresenter)];
                }
                panel = tabbedPanels[panelName];
            }
            else
            {
                panel = texoFactoryOfFactories.GetFactory().CreateFloatingPanel();
                panel.WhenKeyDown(OnKeyDownOnDockablePanels);
            }
            dockablePresenter.Build(panel);
            dockablePresenter.ViewClosed += OnViewPanelClosed;
            // Adding the same runtime type twice throws; ShowView avoids that by checking
            // viewsBuilt first.
            viewsBuilt.Add(type, dockablePresenter);
            return dockablePresenter;
        }

        private void OnKeyDownOnDockablePanels(object sender, KeyPressedEventArgs e)
        {
            // Key presses are left unhandled until AssignKeyboardHandler has been called.
            if (keyboardHandler != null)
            {
                e.Handled = keyboardHandler.HandleKey(e.Key, string.Empty);
            }
        }

        private void OnViewPanelClosed(object sender, EventArgs<IDockablePresenter> e)
        {
            // Only document presenters are tracked by ID; other closed presenters stay in
            // viewsBuilt.
            if (e.Value is IDocumentPresenter)
            {
                IDocumentPresenter documentPresenter = (IDocumentPresenter)e.Value;
                documentsShown.Remove(documentPresenter.Document.DocumentId);
            }
        }
    }
}
