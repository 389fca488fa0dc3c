using System;

namespace Deska.Mvp
{
    /// <summary>
    /// A presenter that owns a view shown on screen; disposing the presenter disposes its view.
    /// </summary>
    public interface IScreenPresenter : IPresenter, IDisposable
    {
    }
}
