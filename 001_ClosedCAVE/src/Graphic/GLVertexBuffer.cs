using System;
using OpenTK.Graphics.OpenGL;

namespace ClosedCAVE.Graphic
{
	/// <summary>
	/// Vertex layout of 32 bytes: texture coordinates at 0 (2 floats), normal at 8 (3 floats),
	/// position at 20 (3 floats).
	/// </summary>
	public class GLVertexBuffer
	{	
		// VRAM buffers (pointers)
		private uint mGLVertexBuffer;
		private uint mGLIndexBuffer;
		
		// Texture
		public int TextureID { get; set; }
		
		private BeginMode mMode;
		private int       mNumVertices;
		 
		public void Create()
		{
			TextureID = 0;
			// Create two buffers. One for vertices, one for indices.
			GL.GenBuffers (1, out mGLVertexBuffer);
			GL.GenBuffers (1, out mGLIndexBuffer);
			// Only Create sets this flag. Delete leaves it true, so Render after Delete is not
			// rejected.
			allocated = true;
		}
				
		public void BufferVertexData (GLVertex[] pVertices, BufferUsageHint pHint = BufferUsageHint.StaticDraw)
		{
			// bind buffer
			GL.BindBuffer (BufferTarget.ArrayBuffer, mGLVertexBuffer);
			
			// allocate VRAM and copy vertex data
			GL.BufferData (BufferTarget.ArrayBuffer, (IntPtr)(pVertices.Length * GLVertex.SIZE), pVertices, pHint);
			
			GL.BindBuffer (BufferTarget.ArrayBuffer, 0);
		}

		public void BufferIndexData (ushort[] pIndices, BeginMode pMode, BufferUsageHint pHint = BufferUsageHint.StaticDraw)
		{
			// keep track of these, for the Render() function. Not a truly
			// grand OpenGL approach to use glDrawElements. Would be better
			// to use indirect rendering or glMultiDrawElements
			mMode = pMode;
			// Drawn with ushort indices, so at most 65536 distinct vertices.
			mNumVertices = pIndices.Length;
			
			// allocate index buffer and copy index data
			GL.BindBuffer (BufferTarget.ElementArrayBuffer, mGLIndexBuffer);
			GL.BufferData (BufferTarget.ElementArrayBuffer, (IntPtr)(pIndices.Length * sizeof(ushort)), pIndices, pHint);
			
			GL.BindBuffer (BufferTarget.ElementArrayBuffer, 0);
		}
		
		// render buffer
        private bool allocated = false;
		public void Render()
		{
            // Guards only against a missing Create, not against empty buffers.
            if (!allocated) throw new Exception("VRAM not allocated! Cannot render (in GLVertexBuffer.Render()).");
			GL.BindTexture (TextureTarget.Texture2D, TextureID);
			
			GL.BindBuffer (BufferTarget.ArrayBuffer, mGLVertexBuffer);
			
			GL.TexCoordPointer (2, TexCoordPointerType.Float, GLVertex.SIZE, (IntPtr)0);
			GL.NormalPointer (NormalPointerType.Float, GLVertex.SIZE, (IntPtr)8);
			// The position offset of 20 follows the 8 bytes of texture coordinates and the 12
			// bytes of the normal.
			GL.VertexPointer (3, VertexPointerType.Float, GLVertex.SIZE, (IntPtr)20);
			
			GL.BindBuffer (BufferTarget.ElementArrayBuffer, mGLIndexBuffer);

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
