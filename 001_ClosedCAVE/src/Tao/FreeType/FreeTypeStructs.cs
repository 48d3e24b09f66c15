/*
 * Declares managed structs mirroring FreeType's bounding box, bitmap, bitmap size, charmap and
 * data records, using IntPtr for native pointers. No layout attribute is given, so fields keep
 * declaration order under C#'s default sequential struct layout.
 */
using System;

namespace Tao.FreeType {
    public struct FT_BBox {
        public long xMin;
        public long yMin;
        public long xMax;
        public long yMax;
    }

    public struct FT_Bitmap {
        public int rows;
        public int width;
        public int pitch;
        /// <summary>
        /// Per FreeType, buffer points to rows lines of pixels, each pitch bytes apart.
        /// </summary>
        public IntPtr buffer;
        public short num_grays;
        public sbyte pixel_mode;
        public sbyte palette_mode;
        public IntPtr palette;
    }

    /// <summary>
    /// Mixes short and long fields.
    /// </summary>
    public struct FT_Bitmap_Size {
        public short height;
        public short width;
        public long size;
        public long x_ppem;
        public long y_ppem;
    }

    public struct FT_CharMapRec {
        public IntPtr face;
        public FT_Encoding encoding;
        public ushort platform_id;
        public ushort encoding_id;
    }

    public struct FT_Data {
        public IntPtr pointer;
        public int length;
    }
}
