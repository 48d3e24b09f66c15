/*
 * Wraps one entry of a CAB archive as a resource. Init records its ID, type and size and opens the
 * entry's read stream, and LoadData copies the whole entry into memory once and closes that
 * stream. ID, Type, Size, Data and Buffer all throw a ResourceException until Init has run, and
 * Data and Buffer also throw until LoadData has succeeded.
 */
using System;
using System.IO;
using Microsoft.Deployment.Compression.Cab;


namespace ClosedCAVE.Resources
{
    internal class CabEntryResource : IResource
    {
        bool mIsInitialized = false;
        string mResourceID = null;
        /// <summary>
        /// Set from the CAB entry's length in Init; the cache counts resources by it.
        /// </summary>
        int mSizeBytes = 0;
        ResourceType mResourceType = null;
        bool mIsLoaded = false;
        /// <summary>
        /// Opened in Init and closed by the first LoadData, so the entry can be read only once per
        /// Init.
        /// </summary>
        Stream mCabEntryStream = null;
        MemoryStream mData = null;

        public void Init(string pResourceID, CabFileInfo pCabEntry)
        {
            if (pCabEntry == null)
            {
                throw new ArgumentNullException("pCabEntry");
            }
            // Calling Init again resets the earlier state through Dispose before the new entry is
            // taken.
            if (mIsInitialized)
            {
                Dispose();
            }

            // A null ID falls back to the entry's name.
            if(pResourceID != null)
            {
                mResourceID = pResourceID;
            }
            else
            {
                mResourceID = pCabEntry.Name;
            }

            // The type always comes from the entry name, even when a different resource ID was
            // given.
            mResourceType = ResourceType.FromFilename(pCabEntry.Name);
            mSizeBytes = (int)pCabEntry.Length;
            mIsLoaded = false;
            mData = null;
            mCabEntryStream = pCabEntry.OpenRead();

            System.Diagnostics.Debug.Assert(mCabEntryStream != null,
                        pCabEntry.Name + ", " + mSizeBytes);

            mIsInitialized = true;
        }


        //
        // IResource interface methods
        //

        public string ID
        {
            get
            {
                EnsureInitialization();

                return mResourceID;
            }
        }


        public ResourceType Type
        {
            get
            {
                EnsureInitialization();

                return mResourceType;
            }
        }


        public int Size
        {
            get
            {
                EnsureInitialization();

                return mSizeBytes;
            }
        }


        public Stream Data
        {
            get
            {
                EnsureInitialization();
                
                if (!mIsLoaded)
                {
                    throw new Exception("The cabentry-resource has not yet been loaded.");
                }

                return mData;
            }
        }


        public byte[] Buffer
        {
            get
            {
                EnsureInitialization();
                
                if (!mIsLoaded)
                {
                    throw new Exception("The cabentry-resource has not yet been loaded.");
                }

                // GetBuffer hands out the stream's internal array, not a copy; its length can
                // exceed the bytes copied, so Data's Length gives the real count.
                return mData.GetBuffer();
            }
        }


        public bool IsLoaded
        {
            get
            {
                return mIsLoaded;
            }
        }


        public void LoadData()
        {
            EnsureInitialization();
            
            if (!mIsLoaded)
            {
                try
                {
                    //
                    // 1. Create buffer for our data
                    //

                    mData = new MemoryStream(mSizeBytes);


                    //
                    // 2. unzip into buffer
                    //
                       mCabEntryStream.CopyTo(mData);
                       // Rewinds so that readers of Data start at the first byte instead of the
                       // end left by the copy.
                       mData.Position = 0;
                       mIsLoaded = true;
                }
                finally
                {
                    // The entry stream is closed whether or not the copy succeeded; after a
                    // failure mIsLoaded stays false.
                    mCabEntryStream.Close();
                }
            }
        }


        /// <summary>
        /// Only clears fields and marks the resource uninitialized, so every later access except
        /// IsLoaded throws until Init runs again; ResourceCache calls this when it evicts the
        /// resource.
        /// </summary>
        public void Dispose()
        {
            mResourceID = null;
            mSizeBytes = 0;
            mResourceType = null;
            mIsLoaded = false;
            mCabEntryStream = null;
            mData = null;
            mIsInitialized = false;
        }


        private void EnsureInitialization()
        {
            if (!mIsInitialized)
            {
                throw new ResourceException("Resource is not initialized");
            }
        }
    }
}
