/*
 * Resolves resource IDs against the entries of one ZIP file. Open reads the archive's entry list
 * into a dictionary keyed by entry file name, and LoadResource returns a freshly created and fully
 * loaded ZipEntryResource for an ID found there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ionic.Zip;

namespace ClosedCAVE.Resources
{
    public class ZipResourceFile : IResourceFile
    {
        private string mRelativePath;
        private ZipFile mZipFile;
        private Dictionary<string, ZipEntry> mEntries;

        public ZipResourceFile(string pRelativePath)
        {
            if (pRelativePath == null)
            {
                throw new ArgumentNullException("pFileSystemPath");
            }
            mRelativePath = pRelativePath;
        }

        public void Open()
        {
            mZipFile = ZipFile.Read(mRelativePath);
            mEntries = new Dictionary<string, ZipEntry>(mZipFile.Entries.Count);
            
            foreach (ZipEntry entry in mZipFile.Entries)
            {
                // Keys compare case-sensitively, and Dictionary.Add throws if two entries share a
                // file name.
                mEntries.Add(entry.FileName, entry);
            }
        }

        /// <summary>
        /// Disposes the archive, so it must come after every LoadResource that needs it; Open must
        /// have run first.
        /// </summary>
        public void Dispose()
        {
            mZipFile.Dispose();
        }
        
        public IResource LoadResource(string pResourceID)
        {
            ZipEntry entry = GetEntry(pResourceID);

            ZipEntryResource resource = new ZipEntryResource();
            resource.Init(pResourceID, entry);
            resource.LoadData();

            return resource;
        }


        // helper
        private ZipEntry GetEntry(string pResourceID)
        {
            if (pResourceID == null)
            {
                throw new ArgumentNullException("pResourceID", "A null resource-ID is not allowed");
            }
            // Open must run before any lookup; an unknown ID throws a ResourceException instead of
            // returning null.
            if (mEntries == null)
            {
                throw new NullReferenceException("The resource-file is not yet opened: " + mRelativePath);
            }

            ZipEntry zipEntry;
            mEntries.TryGetValue(pResourceID, out zipEntry);

            if (zipEntry != null)
            {
                return zipEntry;
            }
            else
            {
                throw new ResourceException("Resource not found: " + pResourceID);
            }
        }
    }
}
