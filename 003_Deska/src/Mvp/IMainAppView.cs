using System;

namespace Deska.Mvp
{
    /// <summary>
    /// The application's main window.
    /// </summary>
    public interface IMainAppView : IView
    {
        /// <summary>
        /// Raised when the main window is first shown.
        /// </summary>
        event EventHandler Shown;

        /// <summary>
        /// Shows the main window and runs until it is closed.
        /// </summary>
        void Run();
    }
}
