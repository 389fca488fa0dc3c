/*
 * Gives each document an id built once in the constructor from a fixed prefix and the object's
 * hash code, formatted with invariant culture, so the id stays fixed for the object's lifetime.
 */
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

namespace Valtenor.Common.Documents {
    public sealed class GenericDocument : IDocument {
        private string documentId;

        public GenericDocument() {
            documentId = "GenericDoc_" + GetHashCode().ToString(CultureInfo.InvariantCulture);
        }

        public string DocumentId {
            get { return documentId; }
        }
    }
}
