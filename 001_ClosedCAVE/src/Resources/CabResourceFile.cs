/*
 * Resolves resource IDs against the entries of one CAB file. Open reads the file list into a
 * dictionary keyed by entry name, and LoadResource looks an ID up there and returns a freshly
 * loaded CabEntryResource.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Deployment.Compression.Cab;

namespace ClosedCAVE.Resources
{
    public class CabResourceFile : IResourceFile
    {
        private string mRelativePath;
        private CabInfo mCabFile;
        private Dictionary<string, CabFileInfo> mEntries;

        public CabResourceFile(string pRelativePath)
        {
            if (pRelativePath == null)
            {
                throw new ArgumentNullException("pFileSystemPath");
            }
            mRelativePath = pRelativePath;
        }

        public void Open()
        {
            mCabFile = new CabInfo(mRelativePath);
            mEntries = new Dictionary<string, CabFileInfo>(mCabFile.GetFiles().Count);
            
            foreach (var fi in mCabFile.GetFiles())
            {
                // Keys are the entry names as the CAB reports them and are compared
                // case-sensitively; Dictionary.Add throws if two entries share a name.
                mEntries.Add(fi.Name, fi);
            }
        }

        public void Dispose()
        {
            // not needed, because of no unmanaget code?
        }
        
        /// <summary>
        /// Builds and fully loads a new resource on every call, without caching; repeated requests
        /// for one ID are served from memory only through ResourceCache.
        /// </summary>
        public IResource LoadResource(string pResourceID)
        {
            CabFileInfo entry = GetEntry(pResourceID);

            CabEntryResource resource = new CabEntryResource();
            resource.Init(pResourceID, entry);
            resource.LoadData();

            return resource;
        }

        // helper
        private CabFileInfo GetEntry(string pResourceID)
        {
            if (pResourceID == null)
            {
                throw new ArgumentNullException("pResourceID", "A null resource-ID is not allowed");
            }
            // Open must run before any lookup; an unknown ID throws a ResourceException rather
            // than returning null.
            if (mEntries == null)
            {
                throw new NullReferenceException("The resource-file is not yet opened: " + mRelativePath);
            }

            CabFileInfo cabEntry;
            mEntries.TryGetValue(pResourceID, out cabEntry);

            if (cabEntry != null)
            {
                return cabEntry;
            }
            else
            {
                throw new ResourceException("Resource not found: " + pResourceID);
            }
        }
    }
}
