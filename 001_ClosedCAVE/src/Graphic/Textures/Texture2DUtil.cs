using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using OpenTK.Graphics.OpenGL;
using PixelFormat = OpenTK.Graphics.OpenGL.PixelFormat;

namespace ClosedCAVE.Graphic.Textures {
    public class Texture2DUtil {

        /// <summary>
        /// Takes ownership of the bitmap and disposes it, so callers must not use it afterwards.
        /// The new texture is left bound when this returns.
        /// </summary>
        public static int CreateBitmapTexture(Bitmap pBitmap) {
            // Get the bitmaps data object
            BitmapData bitmapData = pBitmap.LockBits(new Rectangle(0, 0, pBitmap.Width, pBitmap.Height),
                 ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            // bind the texture data to a texture
            int returnval = BindTexture(pBitmap.Width, pBitmap.Height, bitmapData.Scan0);
            // Unlock the bits of image file so that it can be destroyed 
            pBitmap.UnlockBits(bitmapData);
            // Unlocking has to come before disposing, because the locked pixel pointer is only
            // valid until UnlockBits.
            pBitmap.Dispose();
            // set up the filters on the texture
            GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMinFilter, (int)TextureMinFilter.Nearest);
            // These parameters apply to whichever texture is bound, which is the one BindTexture
            // just created, so this must follow BindTexture.
            GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMagFilter, (int)TextureMagFilter.Nearest);

            return returnval;
        }

        /// <summary>
        /// Creates an Opengl texture from an array of an images rgba values.
        /// </summary>
        /// <param name="pRgbaData">byte array of an image contains rgba values.</param>
        /// <param name="pWidthPx">image width in pixel</param>
        /// <param name="pHeightPx">image height in pixel</param>
        /// <returns>OpenGl texture id</returns>
        public static int CreateTextureFromRgbaBytes(byte[] pRgbaData, int pWidthPx, int pHeightPx) {
            // bind the texture data to a texture
            int returnval = BindTexture(pWidthPx, pHeightPx, true, pRgbaData);
            // Linear filtering here, unlike the nearest filtering used for bitmap textures.
            // Expects pRgbaData to hold 4 bytes per pixel, for example 64 bytes for a 4 x 4 image.
            GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMinFilter, (int)TextureMinFilter.Linear);
            GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMagFilter, (int)TextureMagFilter.Linear);

            return returnval;
        }

        /// <summary>
        /// The bitmap is 25% taller than pHeight and the text is drawn a quarter of pHeight higher.
        /// With pHeight 40 the bitmap is 50 high and text starts at y = -10.
        /// </summary>
        public static int CreateTextTexture(string pText, Font pFont, int pWidth, int pHeight) {
            // Create new Bitmap
            Bitmap bitmap = new Bitmap(pWidth, (int)(pHeight * 1.25f));
            // DrawString is a method of Graphics, so that Graphics G are needed
            using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bitmap)) {
                // Background color
                g.Clear(System.Drawing.Color.Transparent);

                // Text drawing
                g.DrawString(pText, pFont, System.Drawing.Brushes.White, new PointF(0, -1 * pHeight / 4));
            }
            // CreateBitmapTexture disposes the bitmap, so no using block is needed here.
            return CreateBitmapTexture(bitmap);
        }

        /// <summary>
        /// Format32bppArgb is stored as B,G,R,A bytes in memory on little-endian systems, hence
        /// Bgra as the source format.
        /// </summary>
        private static int BindTexture(int pWidth, int pHeight, IntPtr pBitmapDataPtr) {
            int texturehandle = GL.GenTexture();
            GL.BindTexture(TextureTarget.Texture2D, texturehandle);
            GL.TexImage2D(TextureTarget.Texture2D, 0, PixelInternalFormat.Rgba, pWidth, pHeight, 0,
                PixelFormat.Bgra, PixelType.UnsignedByte, pBitmapDataPtr);
            return texturehandle;
        }

        private static int BindTexture(int pWidth, int pHeight, bool pAlpha, byte[] pPixelData) {
            int textureHandle = GL.GenTexture();
            GL.BindTexture(TextureTarget.Texture2D, textureHandle);
            PixelInternalFormat internalFormat = pAlpha ? PixelInternalFormat.Rgba : PixelInternalFormat.Rgb;
            PixelFormat format = pAlpha ? PixelFormat.Rgba : PixelFormat.Rgb;
            GL.TexImage2D(TextureTarget.Texture2D, 0, internalFormat, pWidth, pHeight, 0,
                format, PixelType.UnsignedByte, pPixelData);
            return textureHandle;
        }
    }
}
