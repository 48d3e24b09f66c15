// Stand-in for CabFileInfo of WiX DTF's Microsoft.Deployment.Compression.Cab, which needs Windows'
// cabinet.dll. It holds one file that CabInfo had gcab extract from the cabinet.
using System;
using System.IO;

namespace Microsoft.Deployment.Compression.Cab
{
    public class CabFileInfo
    {
        private string mName;
        private byte[] mData;

        internal CabFileInfo(string pName, byte[] pData)
        {
            mName = pName;
            mData = pData;
        }

        public string Name
        {
            get
            {
                return mName;
            }
        }

        /// <summary>
        /// The file's length in bytes.
        /// </summary>
        public long Length
        {
            get
            {
                return mData.Length;
            }
        }

        public Stream OpenRead()
        {
            return new MemoryStream(mData, false);
        }
    }
}
