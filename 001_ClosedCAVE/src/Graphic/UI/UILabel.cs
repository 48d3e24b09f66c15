/*
 * Keeps a text label in a fixed-capacity character buffer and draws it with the layer's graphics.
 * The capacity is the given line length, or the initial text's length when that is below 1, and
 * SetText copies at most that many characters. Render draws only the copied characters, wrapping
 * at Width when the width is positive.
 */
using ClosedCAVE.Graphic.Fonts;
using ClosedCAVE.Input;
using ClosedCAVE.Helper.Math;
using OpenTK.Graphics.OpenGL;
using System;

namespace ClosedCAVE.Graphic.UI
{
  public class UILabel : UIElement
  {

    private string mFontID;
    private int mLineLength;
    private int mLength;
    private char[] mText;
    private bool mTextChanged;

    private int mGLVertexBuffer;
    private int mGLIndexBuffer;

    public UILabel(string pText, string pFontID, int pLineLength = 0)
    {
      mText = pText.ToCharArray();
      mFontID = pFontID;

      if (pLineLength < 1)
        mLineLength = pText.Length;
      else
        mLineLength = pLineLength;
      SetText(pText);
    }

    public override void OnInit()
    {
      base.OnInit();
      GL.GenBuffers(1, out mGLVertexBuffer);
      GL.GenBuffers(1, out mGLIndexBuffer);
    }

    public override void OnUpdate(int pTimeDeltaMs, long pTimeElapsedMs)
    {

    }

    /// <summary>
    /// Draws the text with the layer's graphics in the label's font, its first line's bottom-left
    /// at the label's position; a label with a width wraps its lines there.
    /// </summary>
    public override void Render(UILayer pUILayer)
    {
      if (Width > 0)
        pUILayer.Graphics.DrawText(new string(mText, 0, mLength), Vector3F.ORIGIN, mFontID, Width);
      else
        pUILayer.Graphics.DrawText(mText, Vector3F.ORIGIN, mFontID, 0, mLength);
    }

    public void SetText(string pText)
    {
      // Text longer than the capacity is cut off. Example: with capacity 10, "Hello world!" is
      // stored as "Hello worl" and mLength becomes 10.
      mLength = Math.Min(pText.Length, mLineLength);

      // A new buffer of full capacity is allocated on every call.
      mText = new char[mLineLength];

      for (int i = 0; i < mLength; i++)
        mText[i] = pText[i];

      mTextChanged = true;
    }

    public override void OnDelete()
    {
      // These deletes release the two buffers generated in OnInit.
      GL.DeleteBuffers(1, ref mGLVertexBuffer);
      GL.DeleteBuffers(1, ref mGLIndexBuffer);
    }
  }
}
