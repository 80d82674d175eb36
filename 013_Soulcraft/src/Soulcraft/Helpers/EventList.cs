using System;
using System.Collections.ObjectModel;

namespace Soulcraft.Helpers
{
    /// <summary>
    /// A list that raises <see cref="ItemAddedEvent"/> for every item added to it, so its owner
    /// can set up items that an editor or a loader puts into the list.
    /// </summary>
    public class EventList<T> : Collection<T>
    {
        /// <summary>
        /// Raised after an item was added or inserted.
        /// </summary>
        public event Action<T> ItemAddedEvent;

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);

            if (this.ItemAddedEvent != null)
            {
                this.ItemAddedEvent(item);
            }
        }
    }
}
