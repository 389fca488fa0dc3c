using Valtenor.Common.Documents;

namespace Deska.Mvp
{
    /// <summary>
    /// Presenter of a document; the views manager keeps one per document id.
    /// </summary>
    public interface IDocumentPresenter : IScreenPresenter
    {
        IDocument Document { get; }

        void SetDocument(IDocument document);

        /// <summary>
        /// Called after the document is set and before the view is shown.
        /// </summary>
        void BeforeShow();
    }
}
