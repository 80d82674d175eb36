#region Using directives

using System.Collections;
using System.Collections.Generic;

#endregion

namespace Delta.Scenes
{
    /// <summary>
    ///   A list used as a stack: items are pushed on top, but any item can be removed and every
    ///   item can be read by index, from the bottom (0) to the top.
    /// </summary>
    public class StackList<T> : IEnumerable<T>
    {
        private readonly List<T> items = new List<T>();

        /// <summary>
        ///   Gets the number of items.
        /// </summary>
        public int Count
        {
            get { return items.Count; }
        }

        /// <summary>
        ///   Gets the item at the given index, counted from the bottom.
        /// </summary>
        public T this[int index]
        {
            get { return items[index]; }
        }

        /// <summary>
        ///   Gets the item pushed last, or the default value when the list is empty.
        /// </summary>
        public T TopMost
        {
            get { return items.Count > 0 ? items[items.Count - 1] : default(T); }
        }

        /// <summary>
        ///   Puts the item on top.
        /// </summary>
        public void Push(T item)
        {
            items.Add(item);
        }

        /// <summary>
        ///   Removes the item wherever it is; returns false when it is not in the list.
        /// </summary>
        public bool Remove(T item)
        {
            return items.Remove(item);
        }

        /// <summary>
        ///   Gets a copy of the items, from the bottom to the top.
        /// </summary>
        public List<T> GetItems()
        {
            return new List<T>(items);
        }

        /// <summary>
        ///   Gets the items as an array, from the bottom to the top.
        /// </summary>
        public T[] ToArray()
        {
            return items.ToArray();
        }

        public IEnumerator<T> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
