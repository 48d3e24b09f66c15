/*
 * Fixed-size pool of Intersection records for a pick. The constructor allocates Capacity objects
 * once. Record fills the next free slot and keeps Nearest up to date. Reset clears only the used
 * slots, so the pool can serve the next pick without new allocations. Entries can be looked up by
 * index or by scene node, and sorted by distance.
 */
using System;
using System.Collections.Generic;

namespace ClosedCAVE.Graphic.Scene
{
    /// <summary>
    /// Right now this contains an optimization that avoids allocating
    /// new Intersection objects.
    /// </summary>
    public class Intersections
    {
        protected int mCount;
        protected int mCapacity;
        protected bool mSorted;
        protected List<Intersection> mIntersections;
        protected Intersection mNearest;

        public int Count
        {
            get { return mCount; }
        }

        public int Capacity
        {
            get { return mCapacity; }
        }

        public Intersection this[int pIdx]
        {
            get
            {
                // An index at or past Count gives null; a negative index reaches the List indexer,
                // which throws.
                if (pIdx < mCount)
                {
                    return mIntersections[pIdx];
                }

                return null;
            }
        }

        public Intersection Nearest
        {
            get { return mNearest; }
        }

        public Intersections(int pCapacity)
        {
            mCapacity = pCapacity;
            mCount = 0;
            mSorted = false;

            // allocate intersection objects that we can use
            mIntersections = new List<Intersection>(mCapacity);
            mNearest = null;

            for (int i = 0; i < mCapacity; i++)
            {
                mIntersections.Add(new Intersection());
                // Every slot starts reset, so Reset only needs to clear the slots below Count.
                mIntersections[i].Reset();
            }
        }

        public void Reset()
        {
            for (int i = 0; i < mCount; i++)
                mIntersections[i].Reset();
            mCount = 0;
            mSorted = false;
            mNearest = null;
        }

        public int Record(float pT, float pU, float pV, int pActorID, ISceneNode pSceneNode)
        {
            // Once Count reaches Capacity, further hits are dropped without notice and the
            // returned Count stays at Capacity.
            if (mCount < mCapacity)
            {
                var intersection = mIntersections[mCount];

                intersection.Init(pT, pU, pV, pActorID, pSceneNode);

                // The first hit becomes nearest without a comparison, since mNearest is still
                // null. Later hits replace it only when strictly closer, so a tie keeps the
                // earlier hit.
                if (mCount == 0 || intersection.CompareByDistance(mNearest) < 0)
                {
                    mNearest = intersection;
                }

                mSorted = false;
                mCount++;
            }

            return mCount;
        }

        public int FindIndexOfSceneNode(ISceneNode pSceneNode)
        {
            for (int i = 0; i < mCount; i++)
            {
                // Compares references and returns the first match; indexes follow the current
                // order, which SortByDistance changes.
                if (mIntersections[i].SceneNode == pSceneNode)
                {
                    return i;
                }
            }

            return -1;
        }

        public void SortByDistance()
        {
            // The whole list is sorted; unused slots past Count are reset and sort after the
            // recorded entries.
            mIntersections.Sort(CompareIntersectionsByDistance);
            mSorted = true;
        }

        private int CompareIntersectionsByDistance(Intersection x, Intersection y)
        {
            return x.CompareByDistance(y);
        }
    }
}
