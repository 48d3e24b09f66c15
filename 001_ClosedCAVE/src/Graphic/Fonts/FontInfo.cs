/*
 * Holds the parameters for rasterizing one font: an identifier, the resource holding the font
 * data, the line height in pixels, the character size in points, the resolution in dpi and the set
 * of characters to render. The numeric and character fields are public and also wrapped by
 * properties over the same storage, so a write through either one is seen by the other.
 */
using System;

using ClosedCAVE.Graphic.Fonts.QuickFont;

namespace ClosedCAVE.Graphic.Fonts
{
    public class FontInfo
    {
        /// <summary>
        /// Neither ID may be null at construction, though the setters below accept any value
        /// afterwards.
        /// </summary>
        private string mFontID;
        private string mResourceID;

        /// <summary>
        /// Public backing fields of the properties below; FreeTypeFont reads mCharSizePt directly.
        /// </summary>
        public int mLineHeightPx;
        public int mCharSizePt;
        public uint mResolutionDpi;
        /// <summary>
        /// Each character of this string gets its own bitmap in ToRasteredFont. The default covers
        /// space, letters, digits and some punctuation.
        /// </summary>
        public string mChars;

        /// <summary>
        /// With the defaults, lines are 20 px high and glyphs are 16 pt at 96 dpi, which is about
        /// 21.3 px per em.
        /// </summary>
        public FontInfo(string pFontID,
                         string pResourceID,
                         int pLineHeightPx = 20,
                         int pCharSizePt = 16,
                         uint pResolutionDpi = 96,
                         string pChars = " abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ1234567890.:,;'\"(!?)+-*/")
        {
            if (pFontID == null)
                throw new ArgumentNullException("pFontID");
            if (pResourceID == null)
                throw new ArgumentNullException("pResourceID");

            this.mFontID = pFontID;
            this.mResourceID = pResourceID;
            this.mLineHeightPx = pLineHeightPx;
            this.mCharSizePt = pCharSizePt;
            this.mResolutionDpi = pResolutionDpi;
            this.mChars = pChars;
        }

        public string FontID 
        {
            get { return mFontID; }
            set { mFontID = value; }
        }

        public string ResourceID 
        {
            get { return mResourceID; }
            set { mResourceID = value; }
        }

        public int LineHeightPx 
        {
            get { return mLineHeightPx; }
            set { mLineHeightPx = value; }
        }

        public int CharSizePt 
        {
            get { return mCharSizePt; }
            set { mCharSizePt = value; }
        }

        public uint ResolutionDpi 
        {
            get { return mResolutionDpi; }
            set { mResolutionDpi = value; }
        }

        public string Chars 
        {
            get { return mChars; }
            set { mChars = value; }
        }

    }
}
