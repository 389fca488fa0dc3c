/*
 * Holds the presenter's view and owns its lifetime: disposing the presenter disposes the view
 * first, then runs the DisposeOfManagedResources hook.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Deska.Mvp
{
    public abstract class ScreenPresenterBase<TView> : IScreenPresenter
        where TView : IView, IDisposable
    {
        private bool disposed;
        private readonly TView view;

        protected ScreenPresenterBase(TView view)
        {
            this.view = view;
        }

        protected TView View
        {
            get { return view; }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The disposed flag makes repeated Dispose calls do nothing, so the view is disposed
            // at most once.
            if (!disposed)
            {
                if (disposing)
                {
                    // free managed resources
                    if (view != null) view.Dispose();
                    DisposeOfManagedResources();
                }
                disposed = true;
            }
        }

        /// <summary>
        /// Called only from Dispose(true), after the view has already been disposed.
        /// </summary>
        protected virtual void DisposeOfManagedResources()
        {
        }
    }
}
