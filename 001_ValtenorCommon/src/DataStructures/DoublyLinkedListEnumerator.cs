using System;
using System.Collections;
using System.Collections.Generic;

namespace Valtenor.Common.DataStructures {
    /// <summary>
    /// Enumerates the nodes of a <see cref="DoublyLinkedList{T}"/> from First; stops at the end of an
    /// open list or when a looped list comes back to First.
    /// </summary>
    public class DoublyLinkedListEnumerator<T> : IEnumerator<T> where T : class, IDoublyLinkedListNode<T> {
        private readonly DoublyLinkedList<T> list;
        private T current;
        private bool started;

        public DoublyLinkedListEnumerator(DoublyLinkedList<T> list) {
            this.list = list;
        }

        public T Current {
            get { return current; }
        }

        object IEnumerator.Current {
            get { return current; }
        }

        public bool MoveNext() {
            if (!started) {
                started = true;
                current = list.First;
            } else if (current != null) {
                current = current.Next;
                if (current == list.First)
                    current = null;
            }

            return current != null;
        }

        public void Reset() {
            started = false;
            current = null;
        }

        public void Dispose() {
            current = null;
        }
    }
}
