/*
 * Compiles a GLSL vertex shader from source, attaches it to a new program and links it. Compiler
 * and linker messages go to the error log rather than throwing. Subclasses set uniforms on
 * Program, and PostRender unbinds it.
 */
using System;
using OpenTK.Graphics.OpenGL;
using ClosedCAVE.Helper.Logging;

namespace ClosedCAVE.Graphic
{
	public class GLVertexShader
	{
		private static readonly string TAG = Log.Tag(typeof(GLVertexShader));
		
		public int Program { get { return mGLProgram; } }
		public int Shader { get { return mGLShader; } }
	
		private int mGLProgram = 0;
		private int mGLShader = 0;
	
		public GLVertexShader(string pGLSLSource) {
			
			mGLProgram = GL.CreateProgram();
			mGLShader = GL.CreateShader(ShaderType.VertexShader);
			
			GL.ShaderSource(mGLShader, pGLSLSource);
			GL.CompileShader(mGLShader);
			
			LogShaderInfo();
			
			GL.AttachShader(mGLProgram, mGLShader);
			GL.LinkProgram(mGLProgram);
			
			// Link errors are logged only, like compile errors.
			String linkLog = GL.GetProgramInfoLog(mGLProgram);
			if (linkLog != null && linkLog.Length > 0) {
				Log.e (TAG, linkLog);
			}
		}
	
		protected void LogShaderInfo()
		{
			String infoLog = GL.GetShaderInfoLog(mGLShader);
			if (infoLog != null && infoLog.Length > 0) {
				Log.e (TAG, infoLog);
			}
		}
	
		/// <summary>
		/// Sets the current program to 0, so the program used before this call is no longer bound.
		/// </summary>
		public void PostRender()
		{
			LogShaderInfo();
			
			GL.UseProgram(0);
		}

		public void Delete()
		{
			GL.DeleteShader(mGLShader);
			GL.DeleteProgram(mGLProgram);
		}
	}
}
