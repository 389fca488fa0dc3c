using Deska.AutoGui.PropertyEditing;
using Deska.Scripting;

namespace Deska.Mvp
{
    /// <summary>
    /// Declares the editable properties of one kind of object and reads and writes their values by
    /// property id.
    /// </summary>
    public interface IEditorPresenter
    {
        EditorDefinitionSchema Schema { get; }

        string ObjectTypeName { get; }

        void Initialize(IScriptExecutor scriptExecutor);

        void AssignObjectAndView(object obj, IEditorView view);

        void RefreshProperties();

        object GetPropertyValue(string propertyId);

        void SetPropertyValue(string propertyId, object value);
    }
}
