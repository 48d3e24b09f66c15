/*
 * Loads and caches QuickFont fonts and prints text with them at given positions. LoadFont returns
 * a cached font that matches type, size and style, or builds a new one sized to the viewport
 * dimensions given at construction. The Write methods then take that IFont and draw the text
 * through its QFont, either left-aligned, wrapped to a width, or centred.
 */
using OpenTK.Graphics.OpenGL;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using QuickFont;
using ClosedCAVE.Helper.Math;

namespace ClosedCAVE.Graphic.Fonts.QuickFont
{
	public class QuickFontWriter : IWriter
	{
		List<IFont> mFonts;
		
		Color mColor;
		
		int mViewportWidth;
		int mViewportHeight;
		
		public QuickFontWriter(int pViewportWidth, int pViewportHeight)
		{
			mViewportWidth = pViewportWidth;
			mViewportHeight = pViewportHeight;
			mFonts = new List<IFont>();
		}

		public IFont LoadFont (string pFontType, int pFontSize, System.Drawing.FontStyle pFontStyle)
		{
			// Matches on all three of size, type and style, so a second request for the same
			// combination returns the first instance instead of loading the .ttf file again.
			IFont ret = mFonts.FirstOrDefault(font => font.FontSize == pFontSize && font.FontType == pFontType && font.FontStyle == pFontStyle);
			
			if (ret == null) {
				ret = new QuickFont (pFontType, pFontSize, pFontStyle, mViewportWidth, mViewportHeight);
				mFonts.Add(ret);
			}
			
			return ret;
		}
	
		public void Write (string pText, IFont pFont, float pX, float pY) {
			// Fonts of any other IFont type are ignored, so the call draws nothing for them.
			if (pFont is QuickFont) {
				QuickFont font = (QuickFont)pFont;
			
				font.Font.Print (pText, new OpenTK.Vector3 (pX, pY, 0));
			}
		}
	
		public void Write (string pText, IFont pFont, float pX, float pY, float pZ)
		{
			if (pFont is QuickFont) {
				QuickFont font = (QuickFont)pFont;
			
				font.Font.Print (pText, new OpenTK.Vector3 (pX, pY, pZ));
				
				
			}
		}
	
		public void Write3D (string pText, IFont pFont, float pX, float pY, float pZ)
		{
			if (pFont is QuickFont) {
				QuickFont font = (QuickFont)pFont;
			
				font.Font.Print (pText, new OpenTK.Vector3 (pX, pY, pZ));
			}
		}
	
		public void Write(string pText, IFont pFont, float pX, float pY, float pZ, float pWidth)
		{
			if (pFont is QuickFont) {
				QuickFont font = (QuickFont)pFont;
			
				// pWidth is passed to Print as the maximum line width for the left-aligned text.
				font.Font.Print (pText, pWidth, QFontAlignment.Left, new OpenTK.Vector3(pX, pY, pZ));
				
			}
		}
		
		public void WriteCentred (string pText, IFont pFont, float pX, float pY, float pZ)
		{
			if (pFont is QuickFont) {
				QuickFont font = (QuickFont)pFont;
			
				font.Font.Print (pText, QFontAlignment.Centre, new OpenTK.Vector3 (pX, pY, pZ));
			}
		}
	
		public void WriteCentred (string pText, IFont pFont, Vector3F pPosition)
		{
			if (pFont is QuickFont) {
				QuickFont font = (QuickFont)pFont;
			
				font.Font.Print (pText, QFontAlignment.Centre, new OpenTK.Vector3 (pPosition.X, pPosition.Y, pPosition.Z));
			}
		}
	}
}
