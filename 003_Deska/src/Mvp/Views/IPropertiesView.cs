namespace Deska.Mvp.Views
{
    /// <summary>
    /// The floating "Properties" window, showing a property grid for the selected object.
    /// </summary>
    public interface IPropertiesView : IDockableView, IEditorView
    {
        void ClearGrid();

        void EnterModalMode();

        void ExitModalMode();

        void InitializeGrid(IEditorPresenter presenter);
    }
}
