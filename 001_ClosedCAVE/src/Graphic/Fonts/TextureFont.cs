using System;
using System.Collections.Generic;
using ClosedCAVE.Graphic.Textures;

namespace ClosedCAVE.Graphic.Fonts
{
	/// <summary>
	/// Maps each character to its own texture, every one with the font's line height as its height;
	/// character 0 stands in for anything missing.
	/// </summary>
	public class TextureFont
	{
		private FontInfo mFontInfo;
		private int mLineHeight;

		private SortedDictionary<char, TextureData> mCharacterTextures;

		public TextureFont()
		{
			mCharacterTextures = new SortedDictionary<char, TextureData>();
		}

		/// <summary>
		/// Call once per instance, since a second call throws on the first character already in the
		/// map.
		/// </summary>
		public void Init(FontInfo pFontInfo, RasteredFont pRasteredFont)
		{
			if (pFontInfo == null)
			{
				throw new ArgumentNullException("pFontInfo");
			}

			if (pRasteredFont == null)
			{
				throw new ArgumentNullException("pRasteredFont");
			}

			mFontInfo = pFontInfo;
			mLineHeight = pRasteredFont.LineHeight;

			byte[] _characterRasterBuffer;
			int _characterSizeInBytes;
			int _characterWidth;
			int _textureID;
			TextureData _texture;

			// Width = bytes / 4 / line height; for example 1,600 bytes at line height 20 gives 400
			// pixels, then 20 pixels wide.
			foreach (char character in pRasteredFont)
			{
				_characterRasterBuffer = pRasteredFont[character];
				_characterSizeInBytes = _characterRasterBuffer.Length;

				// One pixel takes four bytes in the buffer (rgba)
				_characterWidth = _characterSizeInBytes / 4;

				// As the raster data is aligned on pixelrows with the heigth of the character element,
				// the buffer size is a multiple of the line height (TextureFont.LineHeight)
				_characterWidth = _characterWidth / mLineHeight;

				// Create actual texture from character buffer. It has the line height as its height and the char width as width.
				_textureID = Texture2DUtil.CreateTextureFromRgbaBytes(_characterRasterBuffer, _characterWidth, mLineHeight);

				// Create a new TextureData instance for the character. 
				_texture = new TextureData();
				_texture.Init(_textureID, character.ToString(), _characterWidth, mLineHeight);

				// Add throws on a duplicate character.
				mCharacterTextures.Add(character, _texture);
			}
		}


		public string FontID
		{
			get
			{
				return mFontInfo.FontID;
			}
		}

		public int LineHeight
		{
			get
			{
				return mLineHeight;
			}
		}

		public TextureData this[char pCharUtf16]
		{
			get
			{
				return GetCharacterTexture(pCharUtf16);
			}
		}

		/// <summary>
		/// Throws KeyNotFoundException when the character is missing and the font has no entry for
		/// character 0.
		/// </summary>
		private TextureData GetCharacterTexture(char pCharUtf16)
		{
			TextureData _returnable;

			if(mCharacterTextures.TryGetValue(pCharUtf16, out _returnable))
			{
				return _returnable;
			}

			// Fallback is always character index 0.
			return mCharacterTextures[(char) 0];
		}

		public override string ToString()
		{
			return this.FontID;
		}
	}
}
