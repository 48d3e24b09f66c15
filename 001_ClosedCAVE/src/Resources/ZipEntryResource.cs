/*
 * Wraps one entry of a ZIP archive, read through Ionic.Zip, as a resource. Init records the ID,
 * type and uncompressed size and opens the entry reader, and LoadData decompresses the whole entry
 * into memory once and closes the reader. Accessors throw a ResourceException before Init, and
 * Data and Buffer throw a BadStateException until LoadData has succeeded.
 */
using System;
using System.IO;
using Ionic.Zip;


namespace ClosedCAVE.Resources
{
    internal class ZipEntryResource : IResource
    {
        bool mIsInitialized = false;
        string mResourceID = null;
        int mSizeBytes = 0;
        ResourceType mResourceType = null;
        bool mIsLoaded = false;
        /// <summary>
        /// Opened in Init and closed by the first LoadData, which therefore reads the entry only
        /// once per Init.
        /// </summary>
        Stream mZipEntryStream = null;
        MemoryStream mData = null;

        public void Init(string pResourceID, ZipEntry pZipEntry)
        {
            if (pZipEntry == null)
            {
                throw new ArgumentNullException("pZipEntry");
            }
            if (mIsInitialized)
            {
                Dispose();
            }

            if(pResourceID != null)
            {
                mResourceID = pResourceID;
            }
            else
            {
                // A null ID falls back to the entry's file name within the archive.
                mResourceID = pZipEntry.FileName;
            }
            
            // The uncompressed size is what the cache counts, and it also presizes the memory
            // buffer.
            mSizeBytes = (int)pZipEntry.UncompressedSize;
            mResourceType = ResourceType.FromFilename(pZipEntry.FileName);
            mIsLoaded = false;
            mData = null;
            mZipEntryStream = pZipEntry.OpenReader();

            System.Diagnostics.Debug.Assert(mZipEntryStream != null,
                        pZipEntry.FileName + ", " + mSizeBytes);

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
                    throw new BadStateException("The zipentry-resource has not yet been loaded.");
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
                    throw new BadStateException("The zipentry-resource has not yet been loaded.");
                }

                // Returns the stream's internal array rather than a copy; its length can exceed
                // the data, so Data's Length gives the byte count.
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
                       mZipEntryStream.CopyTo(mData, Math.Max(mSizeBytes, 1));
                       // CopyTo above rejects a buffer size of zero, hence Math.Max for an empty
                       // entry; rewinding then lets Data be read from its first byte.
                       mData.Position = 0;
                       mIsLoaded = true;
                }
                finally
                {
                    // Closed even if decompression fails, in which case mIsLoaded stays false.
                    mZipEntryStream.Close();
                }
            }
        }


        /// <summary>
        /// Clears references and marks the object uninitialized without closing anything;
        /// ResourceCache calls it on eviction, after which any access throws.
        /// </summary>
        public void Dispose()
        {
            mResourceID = null;
            mSizeBytes = 0;
            mResourceType = null;
            mIsLoaded = false;
            mZipEntryStream = null;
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
