namespace Valtenor.Common.Documents {
    /// <summary>
    /// A document shown in the application (e.g. in a tab).
    /// </summary>
    public interface IDocument {
        /// <summary>
        /// Gets the document's identifier.
        /// </summary>
        string DocumentId { get; }
    }
}
