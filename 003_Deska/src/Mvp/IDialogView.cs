namespace Deska.Mvp
{
    /// <summary>
    /// A modal dialog view.
    /// </summary>
    public interface IDialogView : IView
    {
        /// <summary>
        /// Shows the dialog modally and returns its result.
        /// </summary>
        string Run();
    }
}
