/*
 * A keyed collection that reads each item's key from a named property by reflection and raises
 * CollectionChanged after every insert, remove, replace and clear. The events fire after the base
 * list has changed, so handlers see the new contents. The base KeyedCollection still rejects a
 * duplicate key with ArgumentException before any event is raised.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Reflection;

namespace UFIDA.U8.Edit.Data
{
    public class ObservableKeyedCollection<TKey, TItem> : KeyedCollection<TKey, TItem>, INotifyCollectionChanged
    {
        private PropertyInfo keyProperty = null;

        public ObservableKeyedCollection(string keyPropertyName)
        {
            // If the property does not exist this is null, and the first key lookup, at the first
            // insert, throws NullReferenceException.
            this.keyProperty = typeof(TItem).GetProperty(keyPropertyName);
        }

        protected override TKey GetKeyForItem(TItem item)
        {
            var result = keyProperty.GetValue(item, null);
            // The value is unboxed or cast to TKey, so the property's type must be TKey.
            return (TKey)result;
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            if (CollectionChanged != null)
                CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        protected override void InsertItem(int index, TItem item)
        {
            base.InsertItem(index, item);
            if (CollectionChanged != null)
                CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, index));
        }

        protected override void RemoveItem(int index)
        {
            // The item is read before removal so that the Remove notification can carry it.
            var removedItem = this[index];
            base.RemoveItem(index);
            if (CollectionChanged != null)
                CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, removedItem, index));
        }

        public bool Remove(TItem item)
        {
            var index = base.IndexOf(item);
            if (index > -1)
            {
                RemoveItem(index);
                return true;
            }

            return false;
        }

        public bool Remove(TKey key)
        {
            // An absent key throws KeyNotFoundException instead of returning false.
            var item = base[key];
            return Remove(item);
        }

        protected override void SetItem(int index, TItem item)
        {
            var oldItem = this[index];
            base.SetItem(index, item);
            if (CollectionChanged != null)
                CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, oldItem, item, index));
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;
    }
}
