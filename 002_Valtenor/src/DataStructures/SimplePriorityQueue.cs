/*
 * Keeps items in a linked list ordered by descending key from priorityFunc, so Pop returns the
 * item with the largest key. Add walks from the front and inserts before the first item whose key
 * is less than or equal to the new one, taking linear time per insert.
 */
#define CODE_ANALYSIS

namespace Valtenor.DataStructures
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Collections.Generic;

    [SuppressMessage("Microsoft.Naming", "CA1711:IdentifiersShouldNotHaveIncorrectSuffix")]
    public class SimplePriorityQueue<TKey, TItem> : IPriorityQueue<TItem> where TKey : IComparable<TKey>
    {
        private readonly Func<TItem, TKey> priorityFunc;

        private LinkedList<TItem> list = new LinkedList<TItem>();

        public SimplePriorityQueue(Func<TItem, TKey> priorityFunc)
        {
            this.priorityFunc = priorityFunc;
        }

        public bool IsEmpty
        {
            get
            {
                return list.Count == 0;
            }
        }

        public void Add(TItem item)
        {
            LinkedListNode<TItem> nodeToAdd = new LinkedListNode<TItem>(item);
            TKey keyToAdd = priorityFunc(item);
            bool placeFound = false;
            for (LinkedListNode<TItem> node = list.First; node != null; node = node.Next)
            {
                // Using <= places a new item ahead of equal keys, so among ties the most recently
                // added pops first. Example: keys 5, 3 plus 4 give 5, 4, 3; another 5 goes before
                // the existing 5.
                if (priorityFunc(node.Value).CompareTo(keyToAdd) <= 0)
                {
                    list.AddBefore(node, nodeToAdd);
                    placeFound = true;
                    break;
                }
            }
            // No smaller or equal key was found, so the new item has the lowest key and goes last;
            // this also covers the empty list.
            if (!placeFound)
            {
                list.AddLast(nodeToAdd);
            }
        }

        public void Clear()
        {
            list.Clear();
        }

        public IEnumerable<TItem> EnumerateItems()
        {
            return list;
        }

        public TItem Pop()
        {
            if (IsEmpty)
            {
                throw new InvalidOperationException("The queue is empty.");
            }
            LinkedListNode<TItem> first = list.First;
            list.RemoveFirst();
            return first.Value;
        }
    }
}
