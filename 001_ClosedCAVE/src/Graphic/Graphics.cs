/*
 * Abstract base for a renderer: subclasses supply the frame, text, sprite, rectangle and line
 * drawing, while this class holds the current draw color, a texture loader and a font loader. The
 * constructor creates both loaders and sets the color to white. Init then opens the two resource
 * files and gives each one to its loader. The font loader cannot load fonts before Init, because
 * LoadTextureFont reads from the resource file it receives there.
 */
using System.Drawing;
using ClosedCAVE.Graphic.Fonts;
using ClosedCAVE.Graphic.Textures;
using ClosedCAVE.Helper.Math;
using ClosedCAVE.Resources;

namespace ClosedCAVE.Graphic
{
	public abstract class Graphics : IGraphics
	{
		/// <summary>
		/// Starts white: the constructor calls ResetColor.
		/// </summary>
		private Color mCurrentColor;
		/// <summary>
		/// Created in the constructor and exposed through Textures; Init passes it the texture
		/// resource file.
		/// </summary>
		private TextureLoader mTextureLoader;
		/// <summary>
		/// Created in the constructor and exposed through Fonts; Init passes it the font resource
		/// file and thereby starts FreeTypeLib.
		/// </summary>
		private TextureFontLoader mTextureFontLoader;

		public abstract void BeforRenderFrame();
		public abstract void AfterRenderFrame();
		public abstract void ResetFont();
		public abstract void SetFont(string pFontID);
		public abstract	void DrawText(string pMessage, Vector3F pPosition);
		public abstract void DrawText(string pMessage, Vector3F pPosition, string pFontID);
		public abstract void DrawText(char[] pMessage, Vector3F pPosition, string pFontID, int pIndex, int pLength);
		public abstract void DrawText(string pMessage, Vector3F pPosition, string pFontId, int pMaxWidthPerLine);
		public abstract void Write(string pMessage, float pX, float pY, float pZ, string pFontFile, float pSize, Color pColor);
		public abstract void DrawSprite(string pResourceID, Vector3F pos, float pScale);
		public abstract void DrawSprite(string pResourceID, Vector3F pos, float pWidth, float pHeight);
		public abstract void DrawSprite(string pResourceID, float pX, float pY, float pZ, float pScale);
		public abstract void DrawSprite(string pResourceID, float pX, float pY, float pZ, float pWidth, float pHeight);
		public abstract void DrawSprite(string pResourceID, Vector3F pos, Color pColor, float pScale);
		public abstract void DrawSprite(string pResourceID, Vector3F pos, float pWidth, float pHeight, Color pColor);
		public abstract void DrawSprite(string pResourceID, float pX, float pY, float pZ, Color pColor, float pScale);
		public abstract void DrawSprite(string pResourceID, float pX, float pY, float pZ, float pWidth, float pHeight, Color pColor);
		public abstract void DrawRect(Vector3F pStart, Vector3F pEnd);
		public abstract void DrawRect(Vector3F pStart, Vector3F pEnd, Color pColor);
		public abstract void DrawRect(float pX1, float pY1, float pX2, float pY2, float pZ);
		public abstract void DrawRect(float pX1, float pY1, float pX2, float pY2, float pZ, Color pColor);
		public abstract void DrawLine(Vector3F pStart, Vector3F pEnd);
		public abstract void DrawLine(Vector3F pStart, Vector3F pEnd, Color pColor);
		public abstract void DrawLine(float pStartX, float pStartY, float pEndX, float pEndy);
		public abstract void DrawLine(float pStartX, float pStartY, float pEndX, float pEndY, Color pColor);
		public abstract void DrawLine(float pStartX, float pStartY, float pEndX, float pEndy, float pZ);
		public abstract void DrawLine(float pStartX, float pStartY, float pEndX, float pEndY, float pZ, Color pColor);

		/// <summary>
		/// Gets or sets the color used for Graphics RenderCommands.
		/// </summary>
		/// <value>The color.</value>
		public Color Color
		{
			get
			{
				return mCurrentColor;
			}
			set
			{
				mCurrentColor = value;
			}
		}

		public TextureLoader Textures
		{
			get
			{
				return mTextureLoader;
			}
			// The protected setter lets a subclass replace the loader. A loader set after Init has
			// not received a resource file.
			protected set
			{
				mTextureLoader = value;
			}
		}

		public TextureFontLoader Fonts
		{
			get
			{
				return mTextureFontLoader;
			}
			// A font loader swapped in after Init has no resource file, and FreeTypeLib was
			// started by the old one.
			protected set
			{
				mTextureFontLoader = value;
			}
		}

		/// <summary>
		/// Resets the graphics operations colors (into currently: System.Drawing.Color.White).
		/// </summary>
		public void ResetColor()
		{
			this.Color = Color.White;
		}

		/// <summary>
		/// The loaders must exist before Init runs, because Init calls Open and then Init on each
		/// of them.
		/// </summary>
		protected Graphics()
		{
			this.Textures = new TextureLoader();
			this.Fonts = new TextureFontLoader();
			ResetColor();
		}

		/// <summary>
		/// Virtual, so a subclass can extend setup. An override that skips this base call leaves
		/// both loaders without resource files. A null argument fails at Open with a
		/// NullReferenceException before the loader's own ArgumentNullException check is reached.
		/// </summary>
		public virtual void Init(IResourceFile pTextureResources, IResourceFile pFontResources)
		{
			pTextureResources.Open();
			this.Textures.Init(pTextureResources);

			pFontResources.Open();
			// TextureFontLoader.Init also initializes FreeTypeLib, and the loader's Dispose shuts
			// it down again.
			this.Fonts.Init(pFontResources);
		}
	}
}
