using System;
using System.Collections.Generic;
using ClosedCAVE.Exceptions;
using ClosedCAVE.Graphic.Fonts.FreeType;
using ClosedCAVE.Resources;

namespace ClosedCAVE.Graphic.Fonts
{
	public class TextureFontLoader : IDisposable
	{
		private IResourceFile mResourceFile;
		private TextureFont mFallbackFont;

		/// <summary>
		/// Contains all loaded fonts.
		/// <para>Font ID => TextureFont</para>
		/// </summary>
		private SortedDictionary<string, TextureFont> mFontRegister;

		public TextureFontLoader()
		{
			mFontRegister = new SortedDictionary<string, TextureFont>();
		}

		public void Init(IResourceFile pResourceFile)
		{
			if(pResourceFile == null)
			{
				throw new ArgumentNullException("pResourceFile");
			}

			mResourceFile = pResourceFile;

			FreeTypeLib.Init();
		}

		/// <summary>
		/// Only an exact ID match comes from the register; otherwise the fallback is returned when
		/// allowed and set, or a GameException is thrown.
		/// </summary>
		public TextureFont GetTextureFont(string pFontID, bool pFallback = true)
		{
			TextureFont _returnable;
			if (mFontRegister.TryGetValue(pFontID, out _returnable))
			{
				return _returnable;
			}

			// If the queried font is not registered in the loader, return the global fallback.
			if (pFallback && mFallbackFont != null)
			{
				return mFallbackFont;
			}

			throw new GameException("No such font is registered: " + pFontID);
		}

		/// <summary>
		/// Throws if the font ID is already registered, but only after the texture work has been
		/// done.
		/// </summary>
		public void LoadTextureFont(FontInfo pFontInfo)
		{
			IResource _resource = mResourceFile.LoadResource(pFontInfo.ResourceID);

			FreeTypeFont _freeTypeFont = new FreeTypeFont();
			_freeTypeFont.Init(_resource.Buffer);

			RasteredFont _raster = _freeTypeFont.ToRasteredFont(pFontInfo);

			// Create TextureFont instance
			TextureFont _textureFont = new TextureFont();
			_textureFont.Init(pFontInfo, _raster);

			// Register 
			mFontRegister.Add(pFontInfo.FontID, _textureFont);
		}

		/// <summary>
		/// Set a font to be used as fallback.
		/// </summary>
		/// <param name="pFontID">ID of a font that has been registered in this loader.</param>
		public void SetFallbackFont(string pFontID)
		{
			mFallbackFont = this.GetTextureFont(pFontID, false);
		}

		/// <summary>
		/// Shuts down the library started in Init; nothing after this can rasterise fonts.
		/// </summary>
		public void Dispose()
		{
			FreeTypeLib.Dispose();
		}
	}
}
