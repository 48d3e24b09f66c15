/*
 * Keeps a list of updatable items whose additions and removals can be queued and applied at the
 * start of the next OnUpdate, so the list is not changed while items are being updated. Each
 * applied change calls the OnItemAdded or OnItemRemoved hook and then raises the matching event;
 * the Immediately variants do the same at once.
 */
using System.Diagnostics.Contracts;
using System.Net.Configuration;
using System.Collections.Generic;
using System.Collections;
using ClosedCAVE.Util;

namespace ClosedCAVE.Util
{
    public class UpdatableList<T> : IEnumerable<T>, IUpdatable where T : IUpdatable
    {
        private List<T> mItems;
        private List<T> mItemsToAdd;
        private List<T> mItemsToRemove;

        public delegate void DItemEvent(T pItem);
        /// <summary>
        /// Starting with an empty handler lets the events be raised without a null check.
        /// </summary>
        public event DItemEvent ItemAdded = delegate { };
        public event DItemEvent ItemRemoved = delegate { };

        public UpdatableList() : this(8, 4, 4) { }
        public UpdatableList(int pCapacity, int pAddCapacity, int pRemoveCapacity)
        {
            mItems = new List<T>(pCapacity);
            mItemsToAdd = new List<T>(pAddCapacity);
            mItemsToRemove = new List<T>(pRemoveCapacity);
        }

        public List<T> Items
        {
            get { return mItems; }
        }

        public bool Enabled { get; protected set; }

        public virtual void AddImmediately(T pItem)
        {
            mItems.Add(pItem);
            OnItemAdded(pItem);

            ItemAdded(pItem);
        }

        public virtual void RemoveImmediately(T pItem)
        {
            mItems.Remove(pItem);
            OnItemRemoved(pItem);

            ItemRemoved(pItem);
        }

        public virtual void Add(T pItem)
        {
            mItemsToAdd.Add(pItem);
        }

        public virtual void Remove(T pItem)
        {
            mItemsToRemove.Add(pItem);
        }

        public virtual void OnUpdate(int pTimeDeltaMs, long pTimeElapsedMs)
        {
            // Adds are applied before removals, so an item queued for both in one frame ends up
            // gone, after firing both its added and removed notifications.
            AddItems();
            RemoveItems();
            for (int i = 0; i < mItems.Count; i++)
            {
                UpdateItem(mItems[i], pTimeDeltaMs, pTimeElapsedMs);
            }
        }

        protected virtual void OnItemAdded(T pItem)
        {
        }

        protected virtual void OnItemRemoved(T pItem)
        {
        }

        protected virtual void UpdateItem(T pItem, int pTimeDeltaMs, long pTimeElapsedMs)
        {
            // Disabled items stay in the list but are skipped.
            if (pItem.Enabled)
            {
                pItem.OnUpdate(pTimeDeltaMs, pTimeElapsedMs);
            }
        }

        public void AddItems()
        {
            // Setting the capacity once to the final size avoids repeated growth while the pending
            // items are appended.
            mItems.Capacity = mItems.Count + mItemsToAdd.Count;
            for (int i = 0; i < mItemsToAdd.Count; i++)
            {
                T item = mItemsToAdd[i];
                mItems.Add(item);
            }

            // All pending items join before any hook fires, so a handler sees the complete list.
            for (int i = 0; i < mItemsToAdd.Count; i++)
            {
                T item = mItemsToAdd[i];
                OnItemAdded(item);
                ItemAdded(item);
            }
            mItemsToAdd.Clear();
        }

        public void RemoveItems()
        {
            for (int i = 0; i < mItemsToRemove.Count; i++)
            {
                T item = mItemsToRemove[i];
                // List.Remove drops only the first equal item and does nothing if none is found,
                // yet the removal hooks below still fire for it.
                mItems.Remove(item);
            }

            for (int i = 0; i < mItemsToRemove.Count; i++)
            {
                T item = mItemsToRemove[i];
                OnItemRemoved(item);
                ItemRemoved(item);
            }
            mItemsToRemove.Clear();
        }

        public IEnumerator<T> GetEnumerator()
        {
            return mItems.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return mItems.GetEnumerator();
        }
    }
}
