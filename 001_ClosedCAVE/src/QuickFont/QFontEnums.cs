/*
 * Declares the option enums for QuickFont text: kerning rules, how a font is loaded, alignment,
 * monospacing, rendering hints, and the node kinds that text is split into.
 */
namespace QuickFont {
    public enum CharacterKerningRule {
        Normal,
        Zero,
        NotMoreThanHalf
    }

    internal enum FontLoadMethod {
        FontObject,
        FontFile,
        QFontFile
    }

    public enum QFontAlignment {
        Left,
        Right,
        Centre,
        Justify
    }

    public enum QFontMonospacing {
        Natural,
        Yes,
        No
    }

    public enum TextGenerationRenderHint {
        AntiAliasGridFit,
        AntiAlias,
        SizeDependent,
        ClearTypeGridFit,
        SystemDefault
    }

    internal enum TextNodeType {
        Word,
        LineBreak,
        Space
    }
}
