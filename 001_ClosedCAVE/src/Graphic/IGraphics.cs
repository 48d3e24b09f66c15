/*
 * Declares the drawing surface that views render through: a color state, per-frame calls, texture
 * and font loaders, and overloads for text, sprites, rectangles and lines. HumanView creates an
 * implementation and calls Init once with its texture and font resource files. It then calls
 * BeforRenderFrame at the start of each frame while it is visible, before its screen layers draw.
 * Sprites and fonts are addressed by string resource IDs.
 */
using System.Drawing;

using ClosedCAVE.Graphic.Textures;
using ClosedCAVE.Graphic.Fonts;
using ClosedCAVE.Helper.Math;
using ClosedCAVE.Resources;

namespace ClosedCAVE.Graphic {
    /// <summary>
    /// Interface for Graphics
    /// </summary>
    public interface IGraphics {
        #region Rendering State Controls
        // Sets the drawing-color
        Color Color { get; set; }
        /// <summary>
        /// HumanView calls this right after creating the graphics and before building any screen
        /// layer, passing the texture file first and the font file second.
        /// </summary>
        void Init(IResourceFile pTextureResources, IResourceFile pFontResources);
        void ResetColor(); // set it to white

        // Clears the Backbuffer and Zbuffer for a new frame
        void BeforRenderFrame();

        void AfterRenderFrame();
        #endregion

        #region Texture&Font Handling
        /// <summary>
        /// TextureLoader for a graphics-engine
        /// </summary>
        TextureLoader Textures { get; }

        /// <summary>
        /// Texturefontloader for a graphics-engine
        /// </summary>
        TextureFontLoader Fonts { get; }
        #endregion

        #region Rendering Fonts
        // Restore default font
        void ResetFont();

        // Sets the default font for drawing
        void SetFont(string pFontID);

        void DrawText(string pMessage, Vector3F pPosition);
        void DrawText(string pMessage, Vector3F pPosition, string pFontID);
        /// <summary>
        /// Takes a char array with a start index and length instead of a string.
        /// </summary>
        void DrawText(char[] pMessage, Vector3F pPosition, string pFontID, int pIndex, int pLength);
        void DrawText(string pMessage, Vector3F pPosition, string pFontId, int pMaxWidthPerLine);
        void Write(string pMessage, float pX, float pY, float pZ, string pFontFile, float pSize, Color pColor);
        #endregion

        #region Rendering 2D
        /* Sprites */
        void DrawSprite(string pResourceID, Vector3F pos, float pScale);
        /// <summary>
        /// Overloads with a scale take one size factor, while those with width and height set each
        /// side separately.
        /// </summary>
        void DrawSprite(string pResourceID, Vector3F pos, float pWidth, float pHeight);
        void DrawSprite(string pResourceID, float pX, float pY, float pZ, float pScale);
        void DrawSprite(string pResourceID, float pX, float pY, float pZ, float pWidth, float pHeight);

        // with color
        void DrawSprite(string pResourceID, Vector3F pos, Color pColor, float pScale);
        /// <summary>
        /// In these color overloads Color comes before pScale but after pWidth and pHeight, so
        /// argument order differs between them.
        /// </summary>
        void DrawSprite(string pResourceID, Vector3F pos, float pWidth, float pHeight, Color pColor);
        void DrawSprite(string pResourceID, float pX, float pY, float pZ, Color pColor, float pScale);
        void DrawSprite(string pResourceID, float pX, float pY, float pZ, float pWidth, float pHeight, Color pColor);

        /* Rect-drawing */
        void DrawRect(Vector3F pStart, Vector3F pEnd);
        void DrawRect(Vector3F pStart, Vector3F pEnd, Color pColor);
        void DrawRect(float pX1, float pY1, float pX2, float pY2, float pZ);
        void DrawRect(float pX1, float pY1, float pX2, float pY2, float pZ, Color pColor);


        /* Line-drawing */
        void DrawLine(Vector3F pStart, Vector3F pEnd);
        void DrawLine(Vector3F pStart, Vector3F pEnd, Color pColor);
        void DrawLine(float pStartX, float pStartY, float pEndX, float pEndy);
        void DrawLine(float pStartX, float pStartY, float pEndX, float pEndY, Color pColor);
        /// <summary>
        /// Overloads with pZ give the line a depth coordinate alongside its 2D end points.
        /// </summary>
        void DrawLine(float pStartX, float pStartY, float pEndX, float pEndy, float pZ);
        void DrawLine(float pStartX, float pStartY, float pEndX, float pEndY, float pZ, Color pColor);
        #endregion
    }
}
