/*
 * Declares font handles and a text writer. LoadFont returns an IFont built from a font family
 * name, size and style, and that handle is passed to every Write overload. The overloads draw a
 * string at a 2D or 3D position, optionally within a width or centred.
 */
using System.Drawing;
using System.Drawing.Text;

using ClosedCAVE.Helper.Math;

namespace ClosedCAVE.Graphic.Fonts {
    public interface IFont {
        string FontType { get; }
        FontStyle FontStyle { get; }
        int FontSize { get; }

        void SetColor(Color pColor);
    }

    public interface IWriter {
        /// <param name="pFontType">e.g. "Comic Sans MS"</param>
        IFont LoadFont(string pFontType, int pFontSize, FontStyle pFontStyle);

        void Write(string pText, IFont pFont, float pX, float pY);
        void Write(string pText, IFont pFont, float pX, float pY, float pZ);
        void Write(string pText, IFont pFont, float pX, float pY, float pZ, float pWidth);
        void Write3D(string pText, IFont pFont, float pX, float pY, float pZ);
        void WriteCentred(string pText, IFont pFont, float pX, float pY, float pZ);
        /// <summary>
        /// Takes the position as one Vector3F instead of three floats.
        /// </summary>
        void WriteCentred(string pText, IFont pFont, Vector3F pPosition);
    }
}
