/*
 * Keeps recently used resources from one resource file in memory, within a byte budget.
 * GetResource either returns a cached resource and moves it to the front of a recency list, or
 * loads it from the file and caches it if it fits. When a new resource would exceed the budget,
 * the least recently used ones are evicted from the back of the list and disposed. Init must be
 * given the file, which it opens, before GetResource is called.
 */
using System;
using System.Collections.Generic;
using ClosedCAVE.Helper.Logging;

namespace ClosedCAVE.Resources
{
    public class ResourceCache
    {
        private int mMaxSizeBytes;
        private int mSizeBytes;

        /// <summary>
        /// Register and buffer hold the same resources: the dictionary finds them by ID, and the
        /// list orders them from most recently used at the front to least recently used at the
        /// back.
        /// </summary>
        private Dictionary<string, IResource> mResourceRegister;
        private LinkedList<IResource> mResourceBuffer;

        private IResourceFile mResourceFile;


        public ResourceCache(int pMaxBytes, int pResourceCapacity)
        {
            if (pMaxBytes < 0)
            {
                throw new ArgumentException("max cachesize must be >= 0", "pMaxBytes");
            }
            mResourceRegister = new Dictionary<string, IResource>(pResourceCapacity);
            mResourceBuffer = new LinkedList<IResource>();
            mMaxSizeBytes = pMaxBytes;
            mSizeBytes = 0;
        }

        public void Init(IResourceFile pResourceFile)
        {
            if (pResourceFile == null)
            {
                throw new ArgumentNullException("pResourceFile");
            }
            
            mResourceFile = pResourceFile;
            mResourceFile.Open();
        }

        public IResource GetResource(string pResourceID)
        {
            if (pResourceID == null)
            {
                throw new ArgumentNullException("pResourceID");
            }

            IResource resource = GetCachedResource(pResourceID);
            
            if (resource != null)
            {   // resource found in cache -> just refresh buffer
                Refresh(resource);
            }
            else
            {   // search on file
                resource = mResourceFile.LoadResource(pResourceID);
                if (resource != null)
                {
                    // A resource larger than the whole budget is still returned but never cached,
                    // so each request loads it again.
                    if (resource.Size <= mMaxSizeBytes)
                    {
                        Cache(resource);
                    }
                }
            }
            
            return resource;
        }


        protected IResource GetCachedResource(string pResourceID)
        {
            IResource res;
            mResourceRegister.TryGetValue(pResourceID, out res);
            
            return res;
        }


        protected void Refresh(IResource pResource)
        {
            if (mResourceBuffer.Remove(pResource))
            {
                mResourceBuffer.AddFirst(pResource);
            }
        }


        protected void Cache(IResource pResource)
        {
            if (pResource.Size > mMaxSizeBytes)
            {
                return;
            }
            
            // Example: with a budget of 100, 80 bytes cached and a new size of 30, requiredSize is
            // 70, so resources are freed from the back until at most 70 bytes remain.
            long requiredSize = (long)mMaxSizeBytes - pResource.Size;
            while (mSizeBytes > 0 && mSizeBytes > requiredSize)
            {
                IResource res = Free();
                // The evicted resource is disposed; for the entry resources here, a caller still
                // holding it then gets exceptions on later access.
                res.Dispose();
            }
            
            mResourceRegister.Add(pResource.ID, pResource);
            mResourceBuffer.AddFirst(pResource);
            mSizeBytes += pResource.Size;
        }


        protected IResource Free()
        {
            IResource rem = mResourceBuffer.Last.Value;
            if (rem != null)
            {
                mResourceBuffer.RemoveLast();
                mResourceRegister.Remove(rem.ID);
                mSizeBytes -= rem.Size;
            }
            return rem;
        }

    }
}
