namespace Deska.Mvp
{
    /// <summary>
    /// Presenter of a modal dialog.
    /// </summary>
    public interface IDialogPresenter : IScreenPresenter
    {
        /// <summary>
        /// Runs the dialog and returns the view's result.
        /// </summary>
        string Run();
    }
}
