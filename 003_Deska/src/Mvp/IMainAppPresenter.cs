namespace Deska.Mvp
{
    /// <summary>
    /// Presenter of the application's main window.
    /// </summary>
    public interface IMainAppPresenter : IScreenPresenter
    {
        void Run();
    }
}
