// Stand-in for CabInfo of WiX DTF's Microsoft.Deployment.Compression.Cab, which needs Windows'
// cabinet.dll. It hands the work to Debian's gcab: the cabinet is extracted once into a temporary
// folder and the bytes of its files are kept in memory.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace Microsoft.Deployment.Compression.Cab
{
    public class CabInfo
    {
        private string mPath;
        private List<CabFileInfo> mFiles;

        public CabInfo(string pPath)
        {
            mPath = pPath;
        }

        /// <summary>
        /// The cabinet's files; names use '/' between folders. Extracts on the first call only.
        /// </summary>
        public IList<CabFileInfo> GetFiles()
        {
            if (mFiles == null)
            {
                string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
                Directory.CreateDirectory(dir);
                try
                {
                    Extract(dir);
                    List<CabFileInfo> files = new List<CabFileInfo>();
                    foreach (string file in Directory.GetFiles(dir, "*", SearchOption.AllDirectories))
                    {
                        string name = file.Substring(dir.Length + 1).Replace(Path.DirectorySeparatorChar, '/');
                        files.Add(new CabFileInfo(name, File.ReadAllBytes(file)));
                    }
                    mFiles = files;
                }
                finally
                {
                    Directory.Delete(dir, true);
                }
            }
            return mFiles;
        }

        private void Extract(string pDir)
        {
            ProcessStartInfo info = new ProcessStartInfo("gcab", "-x -C " + Quote(pDir) + " " + Quote(mPath));
            info.UseShellExecute = false;
            info.RedirectStandardError = true;
            using (Process process = Process.Start(info))
            {
                string error = process.StandardError.ReadToEnd();
                process.WaitForExit();
                if (process.ExitCode != 0)
                {
                    throw new IOException("gcab could not extract " + mPath + ": " + error.Trim());
                }
            }
        }

        // Mono splits Arguments like a POSIX shell: double quotes, with \ and " escaped inside.
        private static string Quote(string pArgument)
        {
            return "\"" + pArgument.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
        }
    }
}
