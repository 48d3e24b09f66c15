using OpenTK.Graphics.OpenGL;

namespace ClosedCAVE.Graphic
{
	public class GLScaleShader : GLVertexShader
	{
		// using raw strings to keep all the GLSL shader code right here for now.
		const string SOURCE = @"
#version 330
 
layout (location = 0) in vec3 Position;
 
uniform float scale;
 
void main()
{
	gl_Position = vec4(scale * Position.x,
	                   scale * Position.y,
	                   Position.z, 1.0);
}";
 
		public GLScaleShader() : base(SOURCE) {
			
		}
	
		/// <summary>
		/// Binds this program, so the caller must call PostRender afterwards to unbind it.
		/// </summary>
		public void Scale (float pScale)
		{
			GL.UseProgram(Program);
			// Returns -1 if "scale" was optimised out or the link failed. GL ignores a Uniform1
			// call at -1.
			int uniformLocation = GL.GetUniformLocation(Program, "scale");
			GL.Uniform1(uniformLocation, pScale);
		}
	}
}
