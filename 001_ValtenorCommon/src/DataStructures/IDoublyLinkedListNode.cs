namespace Valtenor.Common.DataStructures {
    /// <summary>
    /// A node of a <see cref="DoublyLinkedList{T}"/>: the node itself holds the links.
    /// </summary>
    /// <typeparam name="T">The node type.</typeparam>
    public interface IDoublyLinkedListNode<T> {
        T Previous { get; set; }

        T Next { get; set; }

        bool HasPrevious { get; }

        bool HasNext { get; }
    }
}
