using System.Collections;
using System.Collections.Generic;

namespace ClosedCAVE.Graphic.Fonts
{
    /// <summary>
    /// Raster data of a font: one BGRA buffer (4 bytes per pixel) per character, laid out row by row
    /// with LineHeight rows, so a buffer's width in pixels is its length / 4 / LineHeight.
    /// Enumerating yields the characters that have a buffer.
    /// </summary>
    public class RasteredFont : IEnumerable<char>
    {
        private int mLineHeight;

        private SortedDictionary<char, byte[]> mCharacterBuffers;

        public RasteredFont(int pLineHeightPx)
        {
            mLineHeight = pLineHeightPx;
            mCharacterBuffers = new SortedDictionary<char, byte[]>();
        }

        public int LineHeight
        {
            get
            {
                return mLineHeight;
            }
        }

        /// <summary>
        /// Setting a character that already has a buffer replaces it.
        /// </summary>
        public byte[] this[char pCharUtf16]
        {
            get
            {
                return mCharacterBuffers[pCharUtf16];
            }
            set
            {
                mCharacterBuffers[pCharUtf16] = value;
            }
        }

        public IEnumerator<char> GetEnumerator()
        {
            return mCharacterBuffers.Keys.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
