using OpenTK.Graphics.OpenGL;
using System.Drawing;
using QuickFont;

namespace ClosedCAVE.Graphic.Fonts.QuickFont
{
	/// <summary>
	/// Wraps a QFont loaded from "&lt;pFontType&gt;.ttf". Font options are shared by every text
	/// that uses this instance.
	/// </summary>
	public class QuickFont : IFont
	{
		public string FontType { get; protected set; }
		public FontStyle FontStyle { get; protected set; }
		public int       FontSize { get; protected set; }
		public global::QuickFont.QFont       Font { get; protected set; }
		
		public QuickFont (string pFontType, int pFontSize, FontStyle pFontStyle, int pViewportWidth, int pViewportHeight)
		{
			FontType = pFontType;
			FontSize = pFontSize;
			FontStyle = pFontStyle;
			
			Font = new global::QuickFont.QFont (pFontType + ".ttf", pFontSize, pFontStyle);
			
			
			//This makes the font appear the same size no matter how deep into the scene it is rendered
			Font.Options.TransformToViewport = new TransformViewport(0,0,pViewportWidth,pViewportHeight);

			Font.Options.Colour = Color.Black;
		}
	
		public void SetColor (Color pColor)
		{
			Font.Options.Colour = pColor;
		}
	}

}
