/*
 * Wraps the FreeType native library in static methods that share one library handle. Init must run
 * first. Every other call checks this and throws an ErrorCodeException otherwise, and CALL_FT
 * turns any nonzero FreeType result into the same exception. Faces from NewMemoryFace keep their
 * font bytes pinned in a table keyed by face pointer until DisposeFace releases both. Dispose
 * shuts the library down and clears the flag, so Init can run again.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using Tao.FreeType;

namespace ClosedCAVE.Graphic.Fonts.FreeType
{
    public class FreeTypeLib
    {
        private static IntPtr sLibPtr = IntPtr.Zero;

        /// <summary>
        /// Keeps Init from calling FT_Init_FreeType a second time and gates every other method.
        /// </summary>
        private static bool sLibInitialized = false;

        /// <summary>
        /// Pinned font byte arrays keyed by face pointer; each entry lives from NewMemoryFace until
        /// DisposeFace.
        /// </summary>
        private static Dictionary<IntPtr, GCHandle> sFontDataHandles = new Dictionary<IntPtr, GCHandle>();

        #region FreeType-Helper

        public static void Init()
        {
            // Repeated calls do nothing while the library is up.
            if (!sLibInitialized)
            {
                CALL_FT(FT.FT_Init_FreeType(out sLibPtr));

                // A zero handle is treated as failure even when the call returned a success code.
                if (sLibPtr == IntPtr.Zero)
                    throw new ExternalException(
                        "The FreeType library could not be initialized due to an unknown error");

                sLibInitialized = true;
            }
        }

        public static FT_FaceRec NewMemoryFace(byte[] pFontData, out IntPtr pFacePtr)
        {
            EnsureInitialization();

            pFacePtr = IntPtr.Zero;

            // pFontData is passed to native code, which reads it for the life of the face: it stays
            // pinned until DisposeFace.
            GCHandle fontDataHandle = GCHandle.Alloc(pFontData, GCHandleType.Pinned);
            CALL_FT(FT.FT_New_Memory_Face(sLibPtr,
                                            pFontData,
                                            pFontData.Length,
                                            0, // face-index, specifies the first font contained in file.
                                            out pFacePtr));
            
            if (pFacePtr == IntPtr.Zero)
                throw new ExternalException(
                    "Calling 'FT_New_Memory_Face' failed due to an unknown error");
            // Stored only after the face exists, so DisposeFace can find the pin and free it.
            sFontDataHandles[pFacePtr] = fontDataHandle;

            // Returns a snapshot copy of the face record; its pointer fields still refer to native
            // memory.
            return (FT_FaceRec)Marshal.PtrToStructure(pFacePtr, typeof(FT_FaceRec));
        }


        public static void SetCharSize(IntPtr pFacePtr, int pCharSizePt, uint pResolutionDpi)
        {
            EnsureInitialization();

            /**
             * A 12pt size for a 300x300 dpi device:
             *
             *       => FT_Set_Char_Size(face, 0, 12*64, 300, 300);
             * A 12pt size for a 600x600 dpi device:
             *      => FT_Set_Char_Size(face, 0, 12*64, 600, 600);
             */

            int charSize26Dot6 = pCharSizePt * 64;

            // FreeType takes sizes in 26.6 fixed point, that is 1/64 point units, so 16 pt becomes
            // 1024. Width and height get the same size and the same dpi.
            CALL_FT(FT.FT_Set_Char_Size(pFacePtr,
                                        charSize26Dot6, charSize26Dot6,
                                        pResolutionDpi, pResolutionDpi));
        }

        public static void SetPixelSizes(IntPtr pFacePtr, uint pCharWidthPx, uint pCharHeightPx)
        {
            EnsureInitialization();

            CALL_FT(FT.FT_Set_Pixel_Sizes(pFacePtr,
                                            pCharWidthPx,
                                            pCharHeightPx));
        }

        public static FT_Bitmap_Size GetAvailableSizes(FT_FaceRec pFaceRec)
        {
            EnsureInitialization();

            // Reads only the first entry of available_sizes; a face with no fixed sizes (a scalable
            // font) has none and gets an empty size.
            if (pFaceRec.available_sizes == IntPtr.Zero)
                return new FT_Bitmap_Size();
            return (FT_Bitmap_Size)Marshal.PtrToStructure(pFaceRec.available_sizes,
                                                          typeof(FT_Bitmap_Size));
        }
        
        public static uint GetCharIndex(IntPtr pFacePtr, uint pCharacterCode)
        {
            EnsureInitialization();

            // Returns 0 for a character that the face's charmap lacks, which selects the
            // missing-glyph image.
            return FT.FT_Get_Char_Index(pFacePtr,
                                        pCharacterCode);
        }

        public static void LoadGlyph(IntPtr pFacePtr, uint pIndex, int pLoadFlag)
        {
            EnsureInitialization();

            CALL_FT(FT.FT_Load_Glyph(pFacePtr,
                                    pIndex,
                                    pLoadFlag));
        }

        public static FT_GlyphSlotRec GetLoadedGlyphRec(FT_FaceRec pFaceRec)
        {
            EnsureInitialization();

            // Reads the current contents of the face's glyph slot, so the result reflects the most
            // recent LoadGlyph.
            return (FT_GlyphSlotRec)Marshal.PtrToStructure(pFaceRec.glyph,
                                                           typeof(FT_GlyphSlotRec));
        }

        public static void RenderGlyph(FT_FaceRec pFaceRec)
        {
            EnsureInitialization();

            // Renders the face's glyph slot in native memory; the bitmap buffer stays in FreeType
            // memory until the next glyph load.
            CALL_FT(FT.FT_Render_Glyph(pFaceRec.glyph,
                                        FT_Render_Mode.FT_RENDER_MODE_NORMAL));
        }

        public static void DisposeFace(IntPtr pFacePtr)
        {
            EnsureInitialization();

            // The face is closed before its font bytes are unpinned, because native code reads
            // those bytes until then. A pointer not created by NewMemoryFace, or one disposed
            // twice, makes the table lookup throw KeyNotFoundException.
            CALL_FT(FT.FT_Done_Face(pFacePtr));
            sFontDataHandles[pFacePtr].Free();
            sFontDataHandles.Remove(pFacePtr);
        }

        public static void Dispose()
        {
            EnsureInitialization();

            CALL_FT(FT.FT_Done_FreeType(sLibPtr));
            // Clearing the handle and the flag makes every call except Init throw until Init runs
            // again.
            sLibPtr = IntPtr.Zero;
            sLibInitialized = false;
        }

        #endregion

        #region Error Helper

        private class ErrorCodeException : Exception
        {
            public ErrorCodeException(int pFtErr) : base(FtErrToErrorMessage(pFtErr))
            {
            }

            public ErrorCodeException(string pMessage) : base(pMessage)
            {
            }

            /// <summary>
            /// Looks the code up in Tao's FT.ErrorStrings; a code whose lookup throws
            /// KeyNotFoundException gets generic text instead. The code is appended in 4-digit hex,
            /// so 0x1234 ends the message with "[Code: 0x1234]".
            /// </summary>
            private static string FtErrToErrorMessage(int pFtErr)
            {
                string message;

                try
                {
                    message = FT.ErrorStrings[pFtErr];
                }
                catch (KeyNotFoundException)
                {
                    message = "Unknown FreeType error-code";
                }

                return string.Format("{0} [Code: 0x{1:X4}]", message, pFtErr);
            }
        }

        private static void CALL_FT(int pFtErr)
        {
            // Zero is FreeType's success code; any other value throws.
            if (pFtErr != 0)
                throw new ErrorCodeException(pFtErr);
        }

        private static void EnsureInitialization()
        {
            if (!sLibInitialized)
                throw new ErrorCodeException(
                    "The FreeType-library must be initialized before any calls are made.");

        }

        #endregion
    }

}
