using Deska.Infrastructure;
using Deska.Texo;

namespace Deska.Mvp
{
    /// <summary>
    /// Views manager that places dockable views in named tabbed panels or in floating panels.
    /// </summary>
    public interface ITabbedViewsManager : IViewsManager
    {
        /// <summary>
        /// Builds the registered floating presenters; the tabbed panels must be added first.
        /// </summary>
        void Initialize();

        void AddTabbedPanel(string panelName, ITexoTabbedPanel panel);

        void AssignKeyboardHandler(IKeyboardHandler keyboardHandler);

        ITexoTabbedPanel GetTabbedPanel(string panelName);

        void RegisterFloatingPresenter<TPresenter>() where TPresenter : IDockablePresenter;

        void SetTabPreference<TPresenter>(string preferredTabPanel);
    }
}
