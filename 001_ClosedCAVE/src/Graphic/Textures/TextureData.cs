/*
 * Value holder for one loaded OpenGL texture: its GL id, resource id and pixel size, all filled at
 * once by Init.
 */
using System;

namespace ClosedCAVE.Graphic.Textures {
    public class TextureData {

        /// <summary>
        /// Stays 0, and the resource id stays null, until Init runs.
        /// </summary>
        private int mGLTextureID = 0;
        private String mResourceID = null;
        private int mWidthPx;
        private int mHeightPx;


        public int GLTextureID {
            get {
                return mGLTextureID;
            }
        }
        public String ResourceID {
            get {
                return mResourceID;
            }
        }

        public int WidthPx {
            get {
                return mWidthPx;
            }
        }

        public int HeightPx {
            get {
                return mHeightPx;
            }
        }

        public void Init(int pGLTextureID, String pResourceID, int pWidth, int pHeight) {
            mGLTextureID = pGLTextureID;
            mResourceID = pResourceID;
            mWidthPx = pWidth;
            mHeightPx = pHeight;
        }

        /// <summary>
        /// Gives e.g. "3: 'tex' [64 x 32]" for id 3 and a 64 by 32 pixel texture.
        /// </summary>
        public override string ToString() {
            return String.Format("{0}: '{1}' [{2} x {3}]", mGLTextureID, mResourceID, mWidthPx, mHeightPx);
        }
    }
}
