using System;
using System.Collections;
using System.Collections.Generic;
using ClosedCAVE.Helper.Math;

namespace ClosedCAVE.Util
{
    /// <summary>
    /// Fixed-size circular buffer; every slot always counts as an item, starting as default(T), so
    /// Length equals capacity.
    /// </summary>
    public class RingBuffer<T> : IEnumerable<T>
    {
        private T[] mBuffer;
        private int mIdx;
        private long mVersion;

        /// <summary>
        ///     Construct a RingBuffer object, specifying its size.
        /// </summary>
        /// <param name="pSize">Maximum number of items</param>
        public RingBuffer(int pSize)
        {
            if (pSize < 1)
            {
                throw new ArgumentOutOfRangeException("pSize", pSize, "the buffer-size must be a positive value greater than 0");
            }
            mBuffer = new T[pSize];
            mVersion = 0;
            // Skipping the default fill is fine here because a new array already holds defaults.
            Clear(false);
        }

        /// <summary>
        ///     Put item in RingBuffer, return overwritten item (or default) from RingBuffer.
        /// </summary>
        /// <param name="pItem">Item to place in buffer</param>
        /// <returns>Item that was removed, or default</returns>
        public T Next(T pItem)
        {
            // The index advances before writing, so slot 0 is first written only after a full lap.
            // With size 3 after Clear, writes go to slots 1, 2, 0.
            mIdx = (mIdx + 1) % mBuffer.Length;
            // Returns the value that falls out: the oldest item, or default while the buffer has
            // not yet wrapped.
            T result = mBuffer[mIdx];
            mBuffer[mIdx] = pItem;
            // The version bump makes any open enumerator throw on its next MoveNext.
            mVersion++;
            return result;
        }

        /// <summary>
        ///     Clear the RingBuffer.
        /// </summary>
        public void Clear()
        {
            Clear(true);
        }

        /// <summary>
        ///     Indexing (Anchored at oldest item, index 0).
        /// </summary>
        /// <param name="pIdx">Index in range 0 to Length-1</param>
        /// <returns>Item at index</returns>
        public T this[int pIdx]
        {
            get
            {
                if (pIdx < 0 || pIdx >= Length)
                {
                    throw new IndexOutOfRangeException(
                        "Can not acces an item that is located outside the buffers range.");
                }
                // Slot mIdx+1 holds the oldest item. With size 3 and mIdx 1, index 0 maps to slot
                // 2, 1 to 0, and 2 to 1.
                return mBuffer[(pIdx + mIdx + 1) % mBuffer.Length];
            }
        }

        private void Clear(bool pFillWithDefaults)
        {
            // Resetting the index alone, without the fill, would still leave the old items
            // readable.
            mIdx = 0;
            if (pFillWithDefaults)
            {
                for (int i = 0; i < mBuffer.Length; i++)
                {
                    mBuffer[i] = default(T);
                }
            }

            mVersion++;
        }

        /// <summary>
        ///     Number of elements in the ring-buffer.
        /// </summary>
        public int Length
        {
            get { return mBuffer.Length; }
        }

        /// <summary>
        ///     IEnumerable interface.
        /// </summary>
        /// <returns>Enumerator</returns>
        public IEnumerator<T> GetEnumerator()
        {
            return new RingBufferEnumerator<T>(this);
        }

        /// <summary>
        ///     IEnumerable interface.
        /// </summary>
        /// <returns>Enumerator</returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Reads through the outer indexer, so it goes from oldest to newest and yields all Length
        /// slots.
        /// </summary>
        private class RingBufferEnumerator<E> : IEnumerator<E>
        {
            private readonly RingBuffer<E> mBuffer;
            private readonly long mInitialVersion;
            private int mIdx;
            private E mCurrent;

            public RingBufferEnumerator(RingBuffer<E> pBuffer)
            {
                mBuffer = pBuffer;

                // for catching concurrent modification
                mInitialVersion = mBuffer.mVersion;

                Reset();
            }

            public E Current
            {
                get { return mCurrent; }
            }

            object IEnumerator.Current
            {
                get { return Current; }
            }

            public bool MoveNext()
            {
                CheckForModification();
                mIdx++;
                if (mIdx < mBuffer.Length)
                {
                    mCurrent = mBuffer[mIdx];
                    return true;
                }
                return false;
            }

            public void Reset()
            {
                // Reset also checks the version, so it throws after a change rather than
                // restarting.
                CheckForModification();
                mIdx = -1;
                mCurrent = default(E);
            }

            private void CheckForModification()
            {
                if (mInitialVersion != mBuffer.mVersion)
                {
                    throw new InvalidOperationException("The buffer being iterated by this enumerator has changed");
                }
            }

            public void Dispose()
            {
                // nothing to dispose
            }
        }
    }
}
