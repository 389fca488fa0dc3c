namespace Deska.Mvp
{
    /// <summary>
    /// Marker of views that show a document.
    /// </summary>
    public interface IDocumentView : IView
    {
    }
}
