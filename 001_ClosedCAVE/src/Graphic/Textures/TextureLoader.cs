using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using ClosedCAVE.Resources;
using ClosedCAVE.Helper.Logging;
using OpenTK.Graphics.OpenGL;

namespace ClosedCAVE.Graphic.Textures {
    /// <summary>
    /// Uses a resource file to load textures and statically map their
    /// ids to opengl ids. Future requests of the same texture will be
    /// returned from a registry instead of being loaded identically
    /// again.
    /// </summary>
    public class TextureLoader {
       /// <summary>
       /// Must be set through Init before the first GetTexture call that is not already in the
       /// registry.
       /// </summary>
       private IResourceFile mResourceFile;

        /// <summary>
        /// Keys are resource ids and corresponding textures.
        /// </summary>
        private SortedDictionary<String, TextureData> mTextureRegistry;

        public TextureLoader() {
            mTextureRegistry = new SortedDictionary<string, TextureData>();
        }

        /// <summary>
        /// Throws for a null resource file. Calling it again replaces the file but keeps textures
        /// already registered.
        /// </summary>
        public void Init(IResourceFile pResourceFile) {
            if (pResourceFile == null) {
                throw new ArgumentNullException("pResourceFile");
            }
            mResourceFile = pResourceFile ;
        }

        /// <summary>
        /// Returns the registered texture or loads it from the resource file.
        /// </summary>
        /// <param name="pResourceID">Resource id of the texture.</param>
        /// <returns>Texture data of the loaded texture.</returns>
        public TextureData GetTexture(String pResourceID) {
            // TryGetValue throws ArgumentNullException for a null id.
            TextureData texData;
            mTextureRegistry.TryGetValue(pResourceID, out texData);
            if (texData != null) {
                return texData;
            }
            return LoadTexture(pResourceID);
        }

        public void UnloadTexture(int pTextureID) {
            TextureData texData = mTextureRegistry.Values.FirstOrDefault(t => t.GLTextureID == pTextureID);
            if (texData != null) {
                GL.DeleteTexture(pTextureID);
                mTextureRegistry.Remove(texData.ResourceID);
            }
        }

        /// <summary>
        /// The width and height are read before CreateBitmapTexture, because that call disposes the
        /// bitmap. It must run on the thread that owns the GL context.
        /// </summary>
        private TextureData LoadTexture(String pResourceID) {
            using(IResource res =  mResourceFile.LoadResource(pResourceID)) {
                using(Bitmap bmp = new Bitmap(res.Data)) {
                    int width = bmp.Width;
                    int height = bmp.Height;
                    int glid = Texture2DUtil.CreateBitmapTexture(bmp);
                    TextureData texData = new TextureData();
                    texData.Init(glid, pResourceID, width, height);
                    // Add throws on a duplicate id. GetTexture checks the registry first, so a
                    // duplicate cannot reach this point from there.
                    mTextureRegistry.Add(pResourceID, texData);
                    return texData;
                }
            }
        }
    }
}
