/*
 * Maintains an intrusive doubly linked list: the nodes themselves carry the Previous and Next
 * links, and the list tracks only its first and last node. MakeALoop can join the ends into a
 * ring. After that, Last and RemoveLast throw, and Remove and Replace take a separate branch that
 * relies on every node having both neighbours.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Valtenor.Common.DataStructures {
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class DoublyLinkedList<T> : IEnumerable<T> where T : class, IDoublyLinkedListNode<T> {
        private T first;
        private T last;
        private bool isLooped;

        public bool IsEmpty {
            get { return first == null; }
        }

        public bool IsLooped {
            get { return isLooped; }
        }

        public T First {
            get { return first; }
        }

        public T Last {
            get {
                if (isLooped)
                    throw new InvalidOperationException("The list is looped.");

                return last;
            }
        }

        public void Add(T node) {
            // A null first marks an empty list, so the first node added becomes both first and
            // last.
            if (first == null)
                first = node;
            else {
                node.Previous = last;
                last.Next = node;
            }
            last = node;
        }

        public void ForEach(Action<T> action) {
            if (IsEmpty)
                return;
            T node = first;
            do {
                action(node);

                node = node.Next;
            } while (node != null && node != first);
        }

        public IEnumerator<T> GetEnumerator() {
            return new DoublyLinkedListEnumerator<T>(this);
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }

        public void MakeALoop() {
            // An empty or single-node list is left unlooped, so IsLooped stays false for it.
            if (IsEmpty || first == last)
                return;

            first.Previous = last;
            last.Next = first;
            isLooped = true;
        }

        public void Remove(T node) {
            if (!IsLooped) {
                // In a plain list, a node without a predecessor is first and one without a
                // successor is last, so the list's ends move to its neighbours.
                if (node.HasPrevious)
                    node.Previous.Next = node.Next;
                else
                    first = node.Next;
                if (node.HasNext)
                    node.Next.Previous = node.Previous;
                else
                    last = node.Previous;
            } else {
                // Removing the first node of a ring moves first to its successor.
                if (node == first)
                    first = node.Previous.Next = node.Next;
                else
                    node.Previous.Next = node.Next;
                node.Next.Previous = node.Previous;
            }
        }

        public T RemoveLast() {
            if (IsEmpty)
                return null;
            if (isLooped)
                throw new InvalidOperationException("You cannot call RemoveLast() method on a looped list.");
            // Example: for A, B the new last is A, whose Next is cleared, and B is returned. For a
            // single node both ends become null and the list is empty.
            T newLast = last.Previous;
            if (newLast != null)
                newLast.Next = null;
            else
                first = null;
            T lastNode = last;
            last = newLast;
            return lastNode;
        }

        /// <summary>
        /// Swaps the chain from firstNodeToReplace through lastNodeToReplace for one node; for A,
        /// B, C, D, replacing B through C with X gives A, X, D.
        /// </summary>
        public void Replace(T nodeToInsert, T firstNodeToReplace, T lastNodeToReplace) {
            if (!IsLooped) {
                if (firstNodeToReplace.HasPrevious) {
                    nodeToInsert.Previous = firstNodeToReplace.Previous;
                    firstNodeToReplace.Previous.Next = nodeToInsert;
                } else
                    first = nodeToInsert;
                if (lastNodeToReplace.HasNext) {
                    nodeToInsert.Next = lastNodeToReplace.Next;
                    lastNodeToReplace.Next.Previous = nodeToInsert;
                } else
                    last = nodeToInsert;
            } else {
                // In a ring the inserted node always becomes first, wherever the replaced chain
                // was.
                first = nodeToInsert;
                nodeToInsert.Previous = firstNodeToReplace.Previous;
                firstNodeToReplace.Previous.Next = nodeToInsert;
                nodeToInsert.Next = lastNodeToReplace.Next;
                lastNodeToReplace.Next.Previous = nodeToInsert;
            }
        }
    }
}
