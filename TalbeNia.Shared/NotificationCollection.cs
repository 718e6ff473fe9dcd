/*
 * A collection that raises ItemChanged after each insert, replacement, removal and clear, so
 * handlers already see the updated contents. For a replacement, ChangedItem is the old item and
 * ReplacedWith is the new one; for a clear, both are default values.
 */
using System;
using System.Collections.ObjectModel;

namespace TalbeNia.Shared
{
    public class NotificationCollection<T> : Collection<T>
    {
        public event EventHandler<NotificationCollectionItemChangedEventArgs<T>> ItemChanged; 

        protected override void InsertItem(int index, T newItem)
        {
            base.InsertItem(index, newItem);
            if (ItemChanged != null)
            {
                this.ItemChanged(this, new NotificationCollectionItemChangedEventArgs<T>( 
                    ChangeType.Added, newItem, default(T) ));
            }
        }
        protected override void SetItem(int index, T newItem)
        {
            // The old item is captured before the base call overwrites it, so the event can report
            // it.
            T oldItem = Items[index];
            base.SetItem(index, newItem);
            if (ItemChanged != null)
            {
                this.ItemChanged(this, new NotificationCollectionItemChangedEventArgs<T>(
                    ChangeType.Replaced, oldItem, newItem));
            }
        }
        /// <summary>
        /// Returns false without raising an event when the item is absent; otherwise only the first
        /// match is removed. Collection&lt;T&gt;.Remove also ends in RemoveItem, so the event fires
        /// either way.
        /// </summary>
        public new bool Remove(T item)
        {
            int index = base.IndexOf(item);
            if (index < 0)
            {
                return false;
            }
            this.RemoveItem(index);
            return true;
        }
        protected override void RemoveItem(int index)
        {
            // Captured before removal, because the index no longer refers to this item afterwards.
            T oldItem = Items[index];
            base.RemoveItem(index);
            if (ItemChanged != null)
            {
                this.ItemChanged(this, new NotificationCollectionItemChangedEventArgs<T>(
                    ChangeType.Removed, oldItem, default(T) ));
            }
        }
        protected override void ClearItems()
        {
            // The removed items are not reported, only that a clear happened.
            base.ClearItems();
            if (ItemChanged != null)
            {
                this.ItemChanged(this, new NotificationCollectionItemChangedEventArgs<T>(
                    ChangeType.Cleared, default(T), default(T)));
            }
        }
    }

    public class NotificationCollectionItemChangedEventArgs<T> : EventArgs
    {
        /// <summary>
        /// ChangedItem is the added, removed or replaced item; ReplacedWith is non-default only for
        /// Replaced.
        /// </summary>
        public readonly T ChangedItem;
        public readonly ChangeType ChangeType;
        public readonly T ReplacedWith;

        public NotificationCollectionItemChangedEventArgs(ChangeType change, T item, T replacement)
        {
            this.ChangeType = change;
            this.ChangedItem = item;
            this.ReplacedWith = replacement;
        }
    }
}
