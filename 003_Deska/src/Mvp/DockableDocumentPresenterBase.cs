/*
 * Base for document presenters whose views dock in panels. It builds the view into a container
 * panel, runs the AfterBuild hook, and turns the view's ViewClosed event into its own ViewClosed
 * event carrying the presenter. TabbedViewsManager listens to that event to forget the presenter's
 * document.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Valtenor.Common.Events;
using Deska.Texo;

namespace Deska.Mvp
{
    [SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly")]
    public abstract class DockableDocumentPresenterBase<TDocument, TView> : DocumentPresenterBase<TDocument, TView>, IDockablePresenter
        where TDocument : Valtenor.Common.Documents.IDocument
        where TView : IDockableView, IDocumentView
    {
        /// <summary>
        /// Set only after both View.Build and AfterBuild return, so it stays false if either
        /// throws.
        /// </summary>
        private bool hasBeenBuilt;

        public event GenericEventHandler<IDockablePresenter> ViewClosed;

        protected DockableDocumentPresenterBase(TView view)
            : base(view)
        {
            // Hooked once here; OnViewClosed re-raises every close of the view as this presenter's
            // ViewClosed, with the presenter as the event value.
            view.ViewClosed += OnViewClosed;
        }

        public bool HasBeenBuilt
        {
            get { return hasBeenBuilt; }
        }

        public TView OwnedView
        {
            get { return View; }
        }

        public void Activate()
        {
            View.Activate();
        }

        public void Build(IDockablePanel containerPanel)
        {
            View.Build(containerPanel);
            AfterBuild();
            hasBeenBuilt = true;
        }

        /// <summary>
        /// Closes the view.
        /// </summary>
        public void Hide()
        {
            View.CloseView();
        }

        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "panel")]
        public void Build(IFloatingPanel panel)
        {
            throw new NotImplementedException();
        }

        private void OnViewClosed(object sender, EventArgs e)
        {
            if (ViewClosed != null) ViewClosed(this, new EventArgs<IDockablePresenter>(this));
        }
    }
}
