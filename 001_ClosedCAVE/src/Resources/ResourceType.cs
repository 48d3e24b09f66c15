/*
 * Maps file names to a fixed set of resource types, each with a MIME type and file extensions.
 * Every static instance registers its extensions in a shared, case-insensitive dictionary while
 * the class initializes, and FromFilename looks up a name's extension there, falling back to
 * UNKNOWN.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace ClosedCAVE.Resources
{
    public class ResourceType
    {
        const string DEFAULT_MIMETYPE = "application/octet-stream";

        /// <summary>
        /// Must stay declared above the instances: static fields initialize in textual order, and
        /// each constructor adds to this dictionary.
        /// </summary>
        static Dictionary<string, ResourceType> EXTENSION_DICTIONARY
                    = new Dictionary<string, ResourceType>(15, StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Registers no extensions, because the empty params array adds nothing, so it is reached
        /// only as the fallback in FromFilename; its extension array is empty rather than null, so
        /// HasFileEnding just returns false.
        /// </summary>
        public static readonly ResourceType UNKNOWN
                = new ResourceType(DEFAULT_MIMETYPE /* no extensions */);

        public static readonly ResourceType TEXT_XML
                = new ResourceType("application/xml", ".xml");
        public static readonly ResourceType TEXT_JSON
                = new ResourceType("application/json", ".json");
        public static readonly ResourceType TEXT_TXT
                = new ResourceType("text/plain", ".txt");
        public static readonly ResourceType TEXT_INI
                = new ResourceType("application/txt", ".ini");

        public static readonly ResourceType IMAGE_BMP
                = new ResourceType("image/bmp", ".bmp",".dib");
        public static readonly ResourceType IMAGE_PNG
                = new ResourceType("image/png", ".png");
        public static readonly ResourceType IMAGE_GIF
                = new ResourceType("image/gif", ".gif");
        public static readonly ResourceType IMAGE_JPG
                = new ResourceType("image/jpeg", ".jpg",".jpeg",".jpe",".jfif");
        public static readonly ResourceType IMAGE_TGA
                = new ResourceType("image/tga", ".tga",".tpic");
        public static readonly ResourceType IMAGE_TIF
                = new ResourceType("image/tif", ".tif",".tiff");
        public static readonly ResourceType IMAGE_ICO
                = new ResourceType("image/ico", ".ico");
        
        public static readonly ResourceType AUDIO_OGG
                = new ResourceType("audio/ogg", ".ogg",".oga",".ogv",".ogx");
        public static readonly ResourceType AUDIO_WAV
                = new ResourceType("audio/wav", ".wav");
        public static readonly ResourceType AUDIO_MP3
                = new ResourceType("audio/mpeg", ".mp3");

        readonly string mMimeType;
        readonly string[] mFileExtensions;
        

        /// <summary>
        /// Private, so the set of types is fixed; an extension claimed by two types makes
        /// Dictionary.Add throw during class initialization.
        /// </summary>
        private ResourceType(string pMimeType, params string[] pFileExtensions)
        {
            if (pMimeType == null)
            {
                mMimeType = DEFAULT_MIMETYPE;
            }
            else
            {
                mMimeType = pMimeType;
            }
            if (pFileExtensions != null)
            {
                mFileExtensions = pFileExtensions;
                RegisterExtensions();
            }
        }


        private void RegisterExtensions()
        {
            foreach (string extension in mFileExtensions)
            {
                EXTENSION_DICTIONARY.Add(extension, this);
            }
        }

        public bool HasFileEnding(string pFileExtension)
        {
            if (pFileExtension == null)
            {
                return false;
            }
            // Unlike FromFilename, this comparison is case-sensitive and needs the leading dot:
            // ".png" matches IMAGE_PNG, but "png" and ".PNG" do not.
            return mFileExtensions.Contains(pFileExtension);
        }
        
        public static ResourceType FromFilename(string pFilename)
        {
            if (pFilename == null)
            {
                throw new ArgumentNullException("pFilename");
            }

            // GetExtension keeps the dot, e.g. "tex/Wall.PNG" gives ".PNG", which the
            // case-insensitive lookup maps to IMAGE_PNG; a name without an extension gives an
            // empty string and UNKNOWN.
            string ext = Path.GetExtension(pFilename);
            if (ext == null)
            {
                return UNKNOWN;
            }
            else if (ext == String.Empty)
            {
                return UNKNOWN;
            }
            ResourceType res;
            EXTENSION_DICTIONARY.TryGetValue(ext, out res);
            
            if (res != null)
            {
                return res;
            }
            return UNKNOWN;
        }
    }
}
