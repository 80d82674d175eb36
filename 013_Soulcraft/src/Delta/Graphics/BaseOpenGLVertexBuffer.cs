/*
 * Vertex buffer type for the OpenGL path whose Dispose, Enable and Disable all have empty bodies,
 * so using one changes no rendering state.
 */
using System;
using Delta.Utilities.Datatypes;

namespace Delta.Graphics
{
	[Android.Runtime.Preserve(AllMembers = true)]
	public class BaseOpenGLVertexBuffer : IDisposable
	{
		#region Methods

		#region Public Methods
		public void Dispose()
		{
		}
		#endregion Public Methods

		#region Internal Methods
		internal void Enable(Graphics.BaseOpenGL.BaseOpenGLShader shader, string texCoordsTarget)
		{
		}

		internal void Disable(Graphics.BaseOpenGL.BaseOpenGLShader shader, string texCoordsTarget)
		{
		}
		#endregion Internal Methods

		#endregion Methods

	}
}
