using Deska.Texo;
using Valtenor.Common.Events;

namespace Deska.Mvp
{
    /// <summary>
    /// Presenter of a dockable view; the views manager builds it into a tabbed or floating panel.
    /// </summary>
    public interface IDockablePresenter : IScreenPresenter
    {
        bool HasBeenBuilt { get; }

        /// <summary>
        /// Raised with the presenter itself when its view is closed.
        /// </summary>
        event GenericEventHandler<IDockablePresenter> ViewClosed;

        void Activate();

        void Build(IDockablePanel containerPanel);

        void Hide();
    }
}
