namespace Deska.Mvp
{
    /// <summary>
    /// A view that shows the properties of an edited object.
    /// </summary>
    public interface IEditorView
    {
        /// <summary>
        /// Shows the current property values again.
        /// </summary>
        void RefreshProperties();
    }
}
