using System;

namespace Deska.Mvp
{
    /// <summary>
    /// Fetches a dialog presenter, runs it and releases it.
    /// </summary>
    public interface IDialogsRunner
    {
        string Run<TDialog>() where TDialog : IDialogPresenter;

        /// <summary>
        /// The action prepares the dialog before it is shown.
        /// </summary>
        string Run<TDialog>(Action<TDialog> customizeAction) where TDialog : IDialogPresenter;
    }
}
