/*
 * Base for presenters that show one typed document: SetDocument stores the document cast to
 * TDocument, and BeforeShow and AfterBuild are empty hooks for subclasses.
 */
using System.Diagnostics.CodeAnalysis;
using Valtenor.Common.Documents;

namespace Deska.Mvp
{
    [SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly")]
    public abstract class DocumentPresenterBase<TDocument, TView> : ScreenPresenterBase<TView>, IDocumentPresenter
        where TDocument : IDocument
        where TView : IDocumentView
    {
        private TDocument document;

        public IDocument Document
        {
            get { return document; }
        }

        /// <summary>
        /// TabbedViewsManager.ShowDocument calls this after SetDocument and before its
        /// customization action.
        /// </summary>
        public virtual void BeforeShow()
        {
        }

        /// <summary>
        /// A document that is not a TDocument fails the cast with an InvalidCastException.
        /// </summary>
        public virtual void SetDocument(IDocument document)
        {
            this.document = (TDocument)document;
        }

        protected DocumentPresenterBase(TView view)
            : base(view)
        {
        }

        protected TDocument CastDocument
        {
            get { return document; }
        }

        protected virtual void AfterBuild()
        {
        }
    }
}
