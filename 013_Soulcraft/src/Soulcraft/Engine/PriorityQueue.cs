/*
 * Keeps values with priorities in one list laid out as a binary min-heap, so the lowest priority
 * always sits at index 0. Enqueue appends at the end and sifts the new item up. Dequeue takes
 * index 0 and lets RemoveAt fill the gap and restore the order. Contains and Remove search the
 * list item by item by value equality, so they take time in step with the count. Equal priorities
 * come out in no set order.
 */
using System;
using System.Collections.Generic;

namespace Soulcraft.Engine
{
    /// <summary>
    /// A queue that hands out the value with the lowest priority first (a binary min-heap).
    /// </summary>
    public class PriorityQueue<TValue, TPriority>
    {
        /// <summary>
        /// Heap rule: every item's priority is not lower than its parent's at (i - 1) / 2. The
        /// children of index i sit at 2i + 1 and 2i + 2.
        /// </summary>
        private readonly List<PriorityQueueItem<TValue, TPriority>> items =
            new List<PriorityQueueItem<TValue, TPriority>>();

        /// <summary>
        /// Priorities are ordered by Comparer&lt;TPriority&gt;.Default, so TPriority needs its own
        /// ordering.
        /// </summary>
        private readonly IComparer<TPriority> comparer = Comparer<TPriority>.Default;

        /// <summary>
        /// Gets the number of values in the queue.
        /// </summary>
        public int Count
        {
            get { return this.items.Count; }
        }

        /// <summary>
        /// Adds a value with the given priority.
        /// </summary>
        public void Enqueue(TValue value, TPriority priority)
        {
            this.items.Add(new PriorityQueueItem<TValue, TPriority>(value, priority));
            // The new item may be lower than its parent, so it is moved up until the heap rule
            // holds again.
            this.SiftUp(this.items.Count - 1);
        }

        /// <summary>
        /// Removes and returns the item with the lowest priority.
        /// </summary>
        public PriorityQueueItem<TValue, TPriority> Dequeue()
        {
            if (this.items.Count == 0)
            {
                throw new InvalidOperationException("The queue is empty.");
            }

            PriorityQueueItem<TValue, TPriority> first = this.items[0];
            this.RemoveAt(0);
            return first;
        }

        /// <summary>
        /// Tells if the value is in the queue.
        /// </summary>
        public bool Contains(TValue value)
        {
            // Compares values, not priorities. The scan stops at the first match, so with
            // duplicate values only one is seen.
            return this.IndexOf(value) >= 0;
        }

        /// <summary>
        /// Removes the value from the queue, whatever its priority.
        /// </summary>
        public void Remove(TValue value)
        {
            // Removes only the first match in list order. A value that is not in the queue is
            // ignored.
            int index = this.IndexOf(value);
            if (index >= 0)
            {
                this.RemoveAt(index);
            }
        }

        /// <summary>
        /// Returns the first index in list order, which is not priority order. Returns -1 when the
        /// value is not found.
        /// </summary>
        private int IndexOf(TValue value)
        {
            EqualityComparer<TValue> equality = EqualityComparer<TValue>.Default;
            for (int i = 0; i < this.items.Count; i++)
            {
                if (equality.Equals(this.items[i].Value, value))
                {
                    return i;
                }
            }

            return -1;
        }

        private void RemoveAt(int index)
        {
            int last = this.items.Count - 1;
            // Fills the gap with the last item so the list stays contiguous.
            this.items[index] = this.items[last];
            this.items.RemoveAt(last);
            // When the removed item was the last one, nothing was moved and there is nothing to
            // repair.
            if (index < this.items.Count)
            {
                // The moved item may be higher than its new children or lower than its new parent,
                // so both sifts run and at most one moves it. Example: from [1,5,2,6,7,3],
                // removing index 4 puts 3 there, and SiftUp swaps it with 5 at index 1, giving
                // [1,3,2,6,5].
                this.SiftDown(index);
                this.SiftUp(index);
            }
        }

        private void SiftUp(int index)
        {
            while (index > 0)
            {
                int parent = (index - 1) / 2;
                // Stops on equal priorities, so equal items are never swapped.
                if (this.Compare(index, parent) >= 0)
                {
                    break;
                }

                this.Swap(index, parent);
                index = parent;
            }
        }

        private void SiftDown(int index)
        {
            while (true)
            {
                int smallest = index;
                int left = index * 2 + 1;
                int right = left + 1;
                // Picks the lowest of the node and its up to two children. The strict < keeps the
                // parent on a tie.
                if (left < this.items.Count && this.Compare(left, smallest) < 0)
                {
                    smallest = left;
                }

                if (right < this.items.Count && this.Compare(right, smallest) < 0)
                {
                    smallest = right;
                }

                // Ends when no child is lower, which includes a leaf with no children.
                if (smallest == index)
                {
                    return;
                }

                this.Swap(index, smallest);
                index = smallest;
            }
        }

        private int Compare(int first, int second)
        {
            return this.comparer.Compare(this.items[first].Priority, this.items[second].Priority);
        }

        private void Swap(int first, int second)
        {
            PriorityQueueItem<TValue, TPriority> item = this.items[first];
            this.items[first] = this.items[second];
            this.items[second] = item;
        }
    }
}
