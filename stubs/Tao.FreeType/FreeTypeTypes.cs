// Stand-in for the Tao.FreeType binding (Tao Framework): the enums and record structs the engine
// uses that its own src/Tao/FreeType/FreeTypeStructs.cs does not declare. Layouts follow
// FreeType 2.12's headers on LP64 Linux (FT_Long, FT_Pos, FT_Fixed = C long = 64 bit).
using System;
using System.Runtime.InteropServices;

namespace Tao.FreeType
{
    public enum FT_Encoding
    {
        FT_ENCODING_NONE = 0,

        FT_ENCODING_MS_SYMBOL = ('s' << 24) | ('y' << 16) | ('m' << 8) | 'b',
        FT_ENCODING_UNICODE = ('u' << 24) | ('n' << 16) | ('i' << 8) | 'c',

        FT_ENCODING_SJIS = ('s' << 24) | ('j' << 16) | ('i' << 8) | 's',
        FT_ENCODING_PRC = ('g' << 24) | ('b' << 16) | (' ' << 8) | ' ',
        FT_ENCODING_BIG5 = ('b' << 24) | ('i' << 16) | ('g' << 8) | '5',
        FT_ENCODING_WANSUNG = ('w' << 24) | ('a' << 16) | ('n' << 8) | 's',
        FT_ENCODING_JOHAB = ('j' << 24) | ('o' << 16) | ('h' << 8) | 'a',

        FT_ENCODING_ADOBE_STANDARD = ('A' << 24) | ('D' << 16) | ('O' << 8) | 'B',
        FT_ENCODING_ADOBE_EXPERT = ('A' << 24) | ('D' << 16) | ('B' << 8) | 'E',
        FT_ENCODING_ADOBE_CUSTOM = ('A' << 24) | ('D' << 16) | ('B' << 8) | 'C',
        FT_ENCODING_ADOBE_LATIN_1 = ('l' << 24) | ('a' << 16) | ('t' << 8) | '1',

        FT_ENCODING_OLD_LATIN_2 = ('l' << 24) | ('a' << 16) | ('t' << 8) | '2',

        FT_ENCODING_APPLE_ROMAN = ('a' << 24) | ('r' << 16) | ('m' << 8) | 'n'
    }

    public enum FT_Glyph_Format
    {
        FT_GLYPH_FORMAT_NONE = 0,

        FT_GLYPH_FORMAT_COMPOSITE = ('c' << 24) | ('o' << 16) | ('m' << 8) | 'p',
        FT_GLYPH_FORMAT_BITMAP = ('b' << 24) | ('i' << 16) | ('t' << 8) | 's',
        FT_GLYPH_FORMAT_OUTLINE = ('o' << 24) | ('u' << 16) | ('t' << 8) | 'l',
        FT_GLYPH_FORMAT_PLOTTER = ('p' << 24) | ('l' << 16) | ('o' << 8) | 't',
        FT_GLYPH_FORMAT_SVG = ('S' << 24) | ('V' << 16) | ('G' << 8) | ' '
    }

    public enum FT_Render_Mode
    {
        FT_RENDER_MODE_NORMAL = 0,
        FT_RENDER_MODE_LIGHT,
        FT_RENDER_MODE_MONO,
        FT_RENDER_MODE_LCD,
        FT_RENDER_MODE_LCD_V,
        FT_RENDER_MODE_SDF,

        FT_RENDER_MODE_MAX
    }

    /// <summary>
    /// Client data and its finalizer callback, both native pointers.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct FT_Generic
    {
        public IntPtr data;
        public IntPtr finalizer;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct FT_ListRec
    {
        public IntPtr head;
        public IntPtr tail;
    }

    /// <summary>
    /// A point or offset in 26.6 fixed point.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct FT_Vector
    {
        public long x;
        public long y;
    }

    /// <summary>
    /// Glyph metrics in 26.6 fixed point.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct FT_Glyph_Metrics
    {
        public long width;
        public long height;

        public long horiBearingX;
        public long horiBearingY;
        public long horiAdvance;

        public long vertBearingX;
        public long vertBearingY;
        public long vertAdvance;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct FT_Outline
    {
        public short n_contours;
        public short n_points;

        public IntPtr points;
        public IntPtr tags;
        public IntPtr contours;

        public int flags;
    }

    /// <summary>
    /// The face record an FT_Face points to. glyph is the face's FT_GlyphSlotRec, available_sizes
    /// an array of num_fixed_sizes FT_Bitmap_Size; metrics are in font units.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct FT_FaceRec
    {
        public long num_faces;
        public long face_index;

        public long face_flags;
        public long style_flags;

        public long num_glyphs;

        public IntPtr family_name;
        public IntPtr style_name;

        public int num_fixed_sizes;
        public IntPtr available_sizes;

        public int num_charmaps;
        public IntPtr charmaps;

        public FT_Generic generic;

        public FT_BBox bbox;

        public ushort units_per_EM;
        public short ascender;
        public short descender;
        public short height;

        public short max_advance_width;
        public short max_advance_height;

        public short underline_position;
        public short underline_thickness;

        public IntPtr glyph;
        public IntPtr size;
        public IntPtr charmap;

        public IntPtr driver;
        public IntPtr memory;
        public IntPtr stream;

        public FT_ListRec sizes_list;

        public FT_Generic autohint;
        public IntPtr extensions;

        public IntPtr @internal;
    }

    /// <summary>
    /// The glyph slot record an FT_GlyphSlot points to; after a render, bitmap holds the glyph
    /// image and bitmap_left/bitmap_top its offset from the pen position in pixels.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct FT_GlyphSlotRec
    {
        public IntPtr library;
        public IntPtr face;
        public IntPtr next;
        public uint glyph_index;
        public FT_Generic generic;

        public FT_Glyph_Metrics metrics;
        public long linearHoriAdvance;
        public long linearVertAdvance;
        public FT_Vector advance;

        public FT_Glyph_Format format;

        public FT_Bitmap bitmap;
        public int bitmap_left;
        public int bitmap_top;

        public FT_Outline outline;

        public uint num_subglyphs;
        public IntPtr subglyphs;

        public IntPtr control_data;
        public long control_len;

        public long lsb_delta;
        public long rsb_delta;

        public IntPtr other;

        public IntPtr @internal;
    }
}
