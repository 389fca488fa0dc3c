using System;

namespace Deska.Mvp
{
    /// <summary>
    /// Registry of editor presenters per type of edited object.
    /// </summary>
    public interface IEditorPresentersRegistry
    {
        void RegisterEditorPresenter(Type objectType, IEditorPresenter presenter);
    }
}
