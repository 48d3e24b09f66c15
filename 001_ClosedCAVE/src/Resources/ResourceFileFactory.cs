/*
 * Turns a resource URI of the form prefix:path into a resource file object, picking the CAB or ZIP
 * reader by the prefix.
 */
using System;
using ClosedCAVE.Helper.Logging;

namespace ClosedCAVE.Resources
{
    public class ResourceFileFactory
    {
        public const string PREFIX_ZIP = "zipresource";
        public const string PREFIX_CAB = "cabresource";
        public const string DELIM = ":";
        
        private static readonly string TAG = Log.Tag(typeof(ResourceFileFactory));

        public static IResourceFile CreateFromUri(string pResourceFileUri)
        {
            string uriPrefix = GetUriPrefix(pResourceFileUri);
            string uriPath;
            // Example: "cabresource:data/a.cab" has an 11-character prefix, so the path starts at
            // index 12 and is "data/a.cab"; a URI that ends at the colon gives an empty path.
            int index = uriPrefix.Length + DELIM.Length;
            if (pResourceFileUri.Length > index)
            {
                uriPath = pResourceFileUri.Substring(index);
            }
            else
            {
                uriPath = String.Empty;
            }

            return CreateFromPrefixAndPath(uriPrefix, uriPath);
        }
        
        
        private static string GetUriPrefix(string pResourceFileUri)
        {
            int index = pResourceFileUri.IndexOf(DELIM);
            // Splitting at the first colon means the path may contain further colons, as in a
            // drive letter; a missing colon or one at position 0 is rejected.
            if (index < 1)
            {
                throw new UriFormatException(pResourceFileUri);
            }

            return pResourceFileUri.Substring(0, index);
        }

        private static IResourceFile CreateFromPrefixAndPath(
                string pUriPrefix,
                string pUriPath)
        {
            // Prefixes must match exactly, including case.
            switch (pUriPrefix)
            {
                case PREFIX_CAB:
                    return new CabResourceFile(pUriPath);
                case PREFIX_ZIP:
                    return new ZipResourceFile(pUriPath);
                default:
                    throw new ResourceException(
                            "Found no matching resource-file-type for prefix: " + pUriPrefix);
            }
        }
    }
}
