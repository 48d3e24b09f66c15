using System;
using OpenTK.Graphics.OpenGL;

namespace ClosedCAVE.Graphic
{
	/// <summary>
	/// Vertex layout of 20 bytes: 2 texture-coordinate floats at offset 0, then 3 position floats
	/// at offset 8.
	/// </summary>
	public class GLPointBuffer
	{	
		// VRAM buffers (pointers)
		private uint mGLVertexBuffer;
		private uint mGLIndexBuffer;
		
		// Texture
		public int TextureID { get; set; }
		
		private BeginMode mMode;
		private int       mNumVertices;
		 
		/// <summary>
		/// Must be called before buffering or Render. Nothing here checks it.
		/// </summary>
		public void Create()
		{
			// Create two buffers. One for vertices, one for indices.
			GL.GenBuffers (1, out mGLVertexBuffer);
			GL.GenBuffers (1, out mGLIndexBuffer);
		}
				
		public void BufferPointData (GLPoint[] pPoints, BufferUsageHint pHint = BufferUsageHint.StaticDraw)
		{
			// bind buffer
			GL.BindBuffer (BufferTarget.ArrayBuffer, mGLVertexBuffer);
			
			// allocate VRAM and copy vertex data
			GL.BufferData (BufferTarget.ArrayBuffer, (IntPtr)(pPoints.Length * GLPoint.SIZE), pPoints, pHint);
			
			GL.BindBuffer (BufferTarget.ArrayBuffer, 0);
		}
		
		public void BufferIndexData (ushort[] pIndices, BeginMode pMode, BufferUsageHint pHint = BufferUsageHint.StaticDraw)
		{
			// keep track of these, for the Render() function. Not a truly
			// grand OpenGL approach to use glDrawElements. Would be better
			// to use indirect rendering or glMultiDrawElements
			mMode = pMode;
			// ushort indices limit addressable vertices to 65536.
			mNumVertices = pIndices.Length;
			
			// allocate index buffer and copy index data
			GL.BindBuffer (BufferTarget.ElementArrayBuffer, mGLIndexBuffer);
			GL.BufferData (BufferTarget.ElementArrayBuffer, (IntPtr)(pIndices.Length * sizeof(ushort)), pIndices, pHint);
			
			GL.BindBuffer (BufferTarget.ElementArrayBuffer, 0);
		}
		
		// render buffer
		public void Render()
		{
			// Client states for the arrays are not enabled here, so the caller must enable them.
			GL.BindTexture (TextureTarget.Texture2D, TextureID);
			
			GL.BindBuffer (BufferTarget.ArrayBuffer, mGLVertexBuffer);
			
			GL.TexCoordPointer (2, TexCoordPointerType.Float, GLPoint.SIZE, (IntPtr)0);
			GL.VertexPointer (3, VertexPointerType.Float, GLPoint.SIZE, (IntPtr)8);
			
			GL.BindBuffer (BufferTarget.ElementArrayBuffer, mGLIndexBuffer);

			// An index buffer that was never filled draws with count 0, since mNumVertices starts
			// at 0.
			GL.DrawElements (mMode, mNumVertices, DrawElementsType.UnsignedShort, IntPtr.Zero);
			
			GL.BindBuffer (BufferTarget.ArrayBuffer, 0);
			GL.BindBuffer (BufferTarget.ElementArrayBuffer, 0);
			
			GL.BindTexture (TextureTarget.Texture2D, 0);
		}
		
		// delete rendered buffers
		public void Delete()
		{
			// free VRAM
			GL.DeleteBuffers (1, ref mGLVertexBuffer);
			GL.DeleteBuffers (1, ref mGLIndexBuffer);
		}
	}
}
