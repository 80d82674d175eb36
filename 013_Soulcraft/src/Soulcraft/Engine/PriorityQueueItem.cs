using System;
using System.Runtime.InteropServices;

namespace Soulcraft.Engine
{
    /// <summary>A single item in a priority queue.</summary>
    [Serializable]
    [ComVisible(false)]
    public struct PriorityQueueItem<TValue, TPriority>
    {
        /// <summary>
        /// Immutable pair of a value and its priority, set only through the internal constructor.
        /// </summary>
        private TValue _value;
        private TPriority _priority;

        /// <summary>
        /// Gets the value stored in the <see cref="PriorityQueueItem{TValue, TPriority}" />.
        /// </summary>
        public TValue Value
        {
            get { return this._value; }
        }

        /// <summary>
        /// Gets the value used to determine the priority the value should be assigned within the
        /// queue.
        /// </summary>
        public TPriority Priority
        {
            get { return this._priority; }
        }

        /// <summary>
        /// Only code in the same assembly can build items, so both fields are fixed once the item
        /// exists.
        /// </summary>
        internal PriorityQueueItem(TValue val, TPriority pri)
        {
            this._value = val;
            this._priority = pri;
        }
    }
}
