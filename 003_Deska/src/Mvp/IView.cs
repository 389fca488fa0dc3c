using System;

namespace Deska.Mvp
{
    /// <summary>
    /// A view owned by a presenter; the presenter disposes it together with itself.
    /// </summary>
    public interface IView : IDisposable
    {
    }
}
