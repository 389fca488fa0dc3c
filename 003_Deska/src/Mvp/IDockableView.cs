using System;
using Deska.Texo;

namespace Deska.Mvp
{
    /// <summary>
    /// A view hosted in a dockable panel: a tab of a tabbed panel or a floating window.
    /// </summary>
    public interface IDockableView : IView, IMovableView
    {
        /// <summary>
        /// Raised when the view's panel or tab is closed.
        /// </summary>
        event EventHandler ViewClosed;

        void Activate();

        /// <summary>
        /// Builds the view's controls into a content panel prepared by the container.
        /// </summary>
        void Build(IDockablePanel container);

        void CloseView();
    }
}
