/*
 * Turns font data into one 32-bit BGRA bitmap per character through the static FreeTypeLib
 * wrapper, which must have been initialized first. Init loads the face from memory. ToRasteredFont
 * sets the point size and fills a RasteredFont with a bitmap for each requested character plus one
 * for '\0'. Dispose releases the face. Every bitmap is one line high, with the glyph placed by its
 * bearing and by the face's descender and all other pixels transparent; the debug helpers print
 * such buffers to the console.
 */
using System;
using System.Runtime.InteropServices;

using Tao.FreeType;

namespace ClosedCAVE.Graphic.Fonts.FreeType
{
    public class FreeTypeFont : IDisposable
    {
        /// <summary>
        /// Native face handle from NewMemoryFace. Every later FreeType call uses it, and Dispose
        /// frees it.
        /// </summary>
        private IntPtr mFacePtr = IntPtr.Zero;
        /// <summary>
        /// Managed copy of the face record taken at load. Its glyph pointer still refers to the
        /// native glyph slot, so each newly loaded glyph can be read through it.
        /// </summary>
        private FT_FaceRec mFaceRec;
        private int mNumGlyphs;
        /// <summary>
        /// Set by ToRasteredFont and used to scale the descender from font units to pixels; it is
        /// zero before the first call.
        /// </summary>
        private float mPixelsPerEm;

        public void Init(byte[] pFontData)
        {
            if (pFontData == null)
                throw new ArgumentNullException("pFontData");

            mFaceRec = FreeTypeLib.NewMemoryFace(pFontData, out mFacePtr);
            mNumGlyphs = (int)mFaceRec.num_glyphs;
        }

        public RasteredFont ToRasteredFont(FontInfo pFontInfo)
        {
            if (pFontInfo == null)
                throw new ArgumentNullException("pFontInfo");

            int lineHeightPx = pFontInfo.LineHeightPx;
            int charSizePt = pFontInfo.mCharSizePt;
            uint resolutionDpi = pFontInfo.ResolutionDpi;
            string chars = pFontInfo.Chars;

            // Glyphs are charSizePt * resolutionDpi / 72 pixels per em, e.g. 12 pt at 96 dpi gives
            // 16 px.
            FreeTypeLib.SetCharSize(mFacePtr, charSizePt, resolutionDpi);
            mPixelsPerEm = charSizePt * resolutionDpi / 72f;

            // Every bitmap is lineHeightPx rows tall whatever the point size. Glyph rows that fall
            // outside the line are clipped by ReformatArgb.
            RasteredFont rasteredFont = new RasteredFont(lineHeightPx);

            for (int charIdx = 0; charIdx < chars.Length; charIdx++)
            {
                char c = chars[charIdx];
                uint codePoint = c;

                byte[] bitmapData = RenderRasteredCharacter(codePoint, lineHeightPx);

                rasteredFont[c] = bitmapData;
            }

            // Code point 0 goes through the default branch like any displayed character. FreeType
            // maps codes that are missing from the charmap to glyph index 0, the face's
            // missing-glyph image, so this entry holds that image.
            rasteredFont['\0'] = RenderRasteredCharacter(0, lineHeightPx);

            return rasteredFont;
        }

        private byte[] RenderRasteredCharacter(uint pCharUtf32, int pLineHeightPx)
        {
            byte[] bitmapData = null;

            // Line breaks and space get blank, zero-filled buffers without any FreeType call.
            // Every buffer holds 4 bytes per pixel in lineHeight rows of equal width.
            switch (pCharUtf32)
            {
            case '\n': //linefeed (line shift)
            case '\r': //carriage return (cursor back to new start)
                bitmapData = new byte[pLineHeightPx * 4]; // width = 1px
                break;

            case ' ': //space
                // A space is lineHeight/5 px wide: 20 px lines give 4 px and 20*4*4 = 320 bytes.
                // Lines under 5 px give an empty array.
                bitmapData = new byte[pLineHeightPx * 4  * (pLineHeightPx/5)];
                break;

            default: // displayed chars
                {
                    // Get Glyph-index of the character.
                    uint charIndex = FreeTypeLib.GetCharIndex(mFacePtr, pCharUtf32);

                    // Loads the glyph, and compiles it to a bitmap
                    FreeTypeLib.LoadGlyph(this.mFacePtr, charIndex, Tao.FreeType.FT.FT_LOAD_RENDER);

                    FreeTypeLib.RenderGlyph(mFaceRec);

                    FT_GlyphSlotRec glyphSlot = FreeTypeLib.GetLoadedGlyphRec(mFaceRec);

                    int bitmapWidth = glyphSlot.bitmap.width; //glyph width (only for letter, no max width, no spacing)
                    int bitmapRows = glyphSlot.bitmap.rows;

                    // The rendered bitmap is 8-bit greyscale, one byte per pixel, so this is also
                    // its byte count.
                    int bitmapPixelBytes = bitmapWidth * bitmapRows;

                    if (bitmapPixelBytes > 0)
                    {
                        // The face's descender is in font units, scaled here to whole pixels below
                        // the baseline; it is negative, so the sign flip makes it positive.
                        int descenderPx = (int)Math.Ceiling(-mFaceRec.descender * mPixelsPerEm / mFaceRec.units_per_EM);
                        int offsetLeftPx = glyphSlot.bitmap_left;
                        int offsetTopPx = pLineHeightPx - (glyphSlot.bitmap_top + descenderPx);

                        // The left bearing is added as blank columns. A negative bearing narrows
                        // the texture instead, and ReformatArgb drops the source columns that fall
                        // off its left edge.
                        int textureWidthPx = bitmapWidth + offsetLeftPx;

                        // monochrome bitmap -> 1 Byte pro Pixel (8bit Graustufen)
                        byte[] monoData = new byte[bitmapPixelBytes];
                        // Copied into managed memory before the next character's glyph load reuses
                        // the native slot.
                        Marshal.Copy(glyphSlot.bitmap.buffer, monoData, 0, bitmapPixelBytes);

                        bitmapData = new byte[pLineHeightPx * textureWidthPx * 4];
                        
                        // Zero fill values make every pixel outside the glyph transparent black.
                        ReformatArgb(monoData,
                                        bitmapWidth,
                                        bitmapRows,
                                        bitmapData,
                                        textureWidthPx,
                                        pLineHeightPx,
                                        offsetLeftPx,
                                        offsetTopPx,
                                        0, 0, 0, 0);
                    }
                    else // prob space or _
                    {
                        // Glyphs with no pixels get a transparent half-line-height block, e.g.
                        // 20 px gives 10 px wide.
                        int textureWidth = pLineHeightPx / 2;
                        
                        bitmapData = new byte[pLineHeightPx * textureWidth * 4];
                    }

            }
                break;
            }

            return bitmapData;
        }

        #region Helper

        // Converts a monochrome bitmap into 32 (8 per channel) bit argb
        // Let the user decide where to align the bitmap offset.
        private static void ReformatArgb(
                               byte[] pSrc,
                               int pWidthPx,
                               int pHeightPx,
                               byte[] pDst,
                               int pDstWidthPx,
                               int pDstHeightPx,
                               int pOffsetLeftPx,
                               int pOffsetTopPx,
                               byte pAlphaVal = 0,
                               byte pRedVal = 0,
                               byte pGreenVal = 0,
                               byte pBlueVal = 0)
        {
            // assign alpha, write in bgra

            int aOffset = 3;
            // Each pixel is stored as the bytes B, G, R, A. pDst must hold pDstWidthPx *
            // pDstHeightPx * 4 bytes and is written row by row.
            int rOffset = 2;
            int gOffset = 1;
            int bOffset = 0;
            // Running write position. It advances 4 bytes per destination pixel in row-major
            // order, matching the loop order.
            int offset = 0;
            
            for (int dstRowY = 0; dstRowY < pDstHeightPx; dstRowY++)
            {
                // Maps each destination pixel back to the source by subtracting the offsets. Any
                // pixel whose source falls outside the bitmap gets the fill colour.
                int srcRowY = dstRowY - pOffsetTopPx;

                bool yIsValid = srcRowY >= 0 && srcRowY < pHeightPx;

                for (int dstColX = 0; dstColX < pDstWidthPx; dstColX++)
                {
                    int srcColX = dstColX - pOffsetLeftPx;
                    bool xIsValid = yIsValid && srcColX >= 0 && srcColX < pWidthPx;

                    if (xIsValid)
                    {
                        int srcIdx = srcRowY * pWidthPx + srcColX;
                        // mask bits of src 8 bit mono src to dst 32 argb, write back in dst buffer

                        byte grey = pSrc[srcIdx];

                        // Grey goes into all three colour channels and alpha is only ever 0 or
                        // 255, so anti-aliased edges show as darker opaque pixels: grey 128
                        // becomes B,G,R,A = 128,128,128,255.
                        pDst[offset + rOffset] = grey;
                        pDst[offset + gOffset] = grey;
                        pDst[offset + bOffset] = grey;

                        // determine alpha byte
                        if (grey == 0)
                        {
                            pDst[offset + aOffset] = 0;
                        }
                        else
                        {
                            pDst[offset + aOffset] = 255;
                        }
                    }
                    else
                    {
                        pDst[offset + rOffset] = pRedVal;
                        pDst[offset + gOffset] = pGreenVal;
                        pDst[offset + bOffset] = pBlueVal;
                        pDst[offset + aOffset] = pAlphaVal;
                    }

                    offset += 4;
                }
            }
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            // Frees the native face and unpins the font bytes held since Init. The FreeType
            // library itself stays initialized.
            FreeTypeLib.DisposeFace(mFacePtr);
        }

        #endregion

        #region Debug Helper

        private void PrintBytes(byte[] pData, int pLines)
        {
            // Treats the buffer as pLines rows of equal length and prints nonzero bytes in hex,
            // with blanks for zeros, between dashed rules. A remainder left by the division is not
            // printed.
            int lineByteCount = pData.Length / pLines;

            for (int i = 0; i < lineByteCount; i++)
                Console.Write("---");
            Console.WriteLine();

            for (int line = 0; line < pLines; line++)
            {
                for (int lineByteIdx = 0; lineByteIdx < lineByteCount; lineByteIdx++)
                {
                    int idx = line * lineByteCount + lineByteIdx;
                    byte b = pData[idx];

                    if (b != 0)
                    {
                        Console.Write("{0:X2} ", pData[idx]);
                    }
                    else
                    {
                        Console.Write("   ");
                    }
                }

                Console.WriteLine();
            }

            for (int i = 0; i < lineByteCount; i++)
                Console.Write("---");
            Console.WriteLine();
        }

        private void PrintBitmap(byte[] pData, int pLines, int pBpp, int pSignificantByteIdx)
        {
            // Prints one coloured '*' per pixel, coloured by the byte at pSignificantByteIdx
            // within each pBpp-byte pixel; for this class's BGRA buffers, 3 selects alpha.
            if (pBpp > 0 && pLines > 0)
            {
                int dataLen = pData.Length / pBpp;
                int lineLen = dataLen / pLines;

                //lines
                for (int l = 0; l < pLines; l++)
                {
                    for (int lineIdx = 0; lineIdx < lineLen; lineIdx++)
                    {
                        int idx = l * lineLen * pBpp + lineIdx * pBpp;

                        Render(pData[idx + pSignificantByteIdx], '*');
                    }

                    Console.WriteLine();
                }
            }
        }

        private void Render(byte pB, char pC)
        {
            // The high nibble picks one of 15 colours, with White for bytes 240 to 255. Nibbles 0
            // and 1, that is bytes 0 to 31, both fall to DarkBlue.
            byte nibble = (byte)(pB / 16);
            ConsoleColor cc;
            switch (nibble)
            {
            case 15:
                cc = ConsoleColor.White;
                break;

            case 14:
                cc = ConsoleColor.Yellow;
                break;

            case 13:
                cc = ConsoleColor.Magenta;
                break;

            case 12:
                cc = ConsoleColor.Red;
                break;

            case 11:
                cc = ConsoleColor.Cyan;
                break;

            case 10:
                cc = ConsoleColor.Green;
                break;

            case 9:
                cc = ConsoleColor.Blue;
                break;

            case 8:
                cc = ConsoleColor.DarkGray;
                break;

            case 7:
                cc = ConsoleColor.Gray;
                break;

            case 6:
                cc = ConsoleColor.DarkYellow;
                break;

            case 5:
                cc = ConsoleColor.DarkMagenta;
                break;

            case 4:
                cc = ConsoleColor.DarkRed;
                break;

            case 3:
                cc = ConsoleColor.DarkCyan;
                break;

            case 2:
                cc = ConsoleColor.DarkGreen;
                break;

            default:
                cc = ConsoleColor.DarkBlue;
                break;
            }

            WriteC(pC + " ",
                    cc,
                    Console.BackgroundColor);
        }

        private void WriteC(string msg, ConsoleColor pFg, ConsoleColor pBg)
        {
            // Saves the console colours and restores them afterwards, so later output keeps its
            // previous colours.
            ConsoleColor oldfg = Console.ForegroundColor;
            ConsoleColor oldbg = Console.BackgroundColor;

            Console.ForegroundColor = pFg;
            Console.BackgroundColor = pBg;

            Console.Write(msg);

            Console.ForegroundColor = oldfg;
            Console.BackgroundColor = oldbg;
        }
        #endregion

    }
}
