using Delta.Graphics.BaseOpenGL;
using Delta.Utilities.Datatypes.Graphics;
using OpenTK.Graphics.OpenGL;

namespace Delta.Graphics.OpenTK
{
    /// <summary>
    /// Implementation of OpenGL-bindings, now specifically using OpenTK
    /// </summary>
    internal class OpenTKBinding : BaseOpenGLBinding
    {
        #region

        /// <summary>
        /// Constructor
        /// </summary>
        public OpenTKBinding()
            : base("OpenTK")
        {
        }

        /// <summary>
        /// Enable depth test rendering
        /// </summary>
        public override void SetDepthTest(bool enable)
        {
            if (enable)
                GL.Enable(EnableCap.DepthTest);
            else
                GL.Disable(EnableCap.DepthTest);
        }

        /// <summary>
        /// Creates a OpenGL viewport
        /// </summary>
        public override void Viewport(int x, int y, int width, int height)
        {
            GL.Viewport(x, y, width, height);
        }

        /// <summary>
        /// Sets the OpenGL clear color
        /// </summary>
        public override void SetClearColor(float r, float g, float b, float a)
        {
            GL.ClearColor(r, g, b, a);
        }

        /// <summary>
        /// Clears the OpenGL backbuffer
        /// </summary>
        public override void Clear(bool clearColorBuffer, bool clearDepthBuffer)
        {
            // A false flag contributes a zero mask, so passing false for both issues a clear with
            // no buffers selected.
            GL.Clear((clearColorBuffer ? ClearBufferMask.ColorBufferBit : 0) | (clearDepthBuffer ? ClearBufferMask.DepthBufferBit : 0));
        }

        /// <summary>
        /// Set the OpenGL texture filtering mode
        /// </summary>
        public override void TextureFilteringMode(TextureFilterMode mode)
        {
            // Any mode other than Linear falls back to Nearest; the same value is used for
            // minification and magnification, so no mipmap filter is ever chosen here.
            int filter = mode == TextureFilterMode.Linear ? (int)All.Linear : (int)All.Nearest;
            // This acts on whichever 2D texture is currently bound, so the caller must bind the
            // target texture first.
            GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMinFilter, filter);
            GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMagFilter, filter);
        }

        /// <summary>
        /// Try to get OpenGL error string
        /// </summary>
        public override string GetErrorString()
        {
            // Reading the error also clears that error flag in OpenGL, so a second call may report
            // a different or no error.
            ErrorCode err = GL.GetError();
            if (err != ErrorCode.NoError)
            {
                return err.ToString();
            }
            // An empty string means no error was pending.
            return "";
        }

        #endregion
    }
}
