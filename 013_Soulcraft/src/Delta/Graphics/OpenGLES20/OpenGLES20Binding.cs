/*
 * Implements the shared OpenGL binding calls directly on OpenGL ES 2.0, one GL call per operation.
 * The base is given the name OpenGLES20.
 */
using Android.Runtime;
using Delta.Graphics.BaseOpenGL;
using Delta.Utilities.Datatypes.Graphics;
using OpenTK.Graphics.ES20;

namespace Delta.Graphics.OpenGLES20
{
    /// <summary>
    /// OpenGL bindings on OpenGL ES 2.0.
    /// </summary>
    [Preserve(AllMembers = true)]
    internal class OpenGLES20Binding : BaseOpenGLBinding
    {
        public OpenGLES20Binding()
            : base("OpenGLES20")
        {
        }

        public override void SetDepthTest(bool enable)
        {
            if (enable)
                GL.Enable(All.DepthTest);
            else
                GL.Disable(All.DepthTest);
        }

        public override void Viewport(int x, int y, int width, int height)
        {
            GL.Viewport(x, y, width, height);
        }

        public override void SetClearColor(float r, float g, float b, float a)
        {
            GL.ClearColor(r, g, b, a);
        }

        public override void Clear(bool clearColorBuffer, bool clearDepthBuffer)
        {
            // Each flag adds its buffer bit. With both flags false the mask is 0, so no buffer is
            // named for clearing.
            GL.Clear((clearColorBuffer ? ClearBufferMask.ColorBufferBit : 0) | (clearDepthBuffer ? ClearBufferMask.DepthBufferBit : 0));
        }

        /// <summary>
        /// Sets the filter of the bound 2D texture for minification and magnification.
        /// </summary>
        public override void TextureFilteringMode(TextureFilterMode mode)
        {
            // The ES enum value is cast to int because TexParameter takes the filter as an integer
            // parameter.
            int filter = mode == TextureFilterMode.Linear ? (int)All.Linear : (int)All.Nearest;
            // Minification and magnification both get the same filter, and it applies only to the
            // texture currently bound.
            GL.TexParameter(All.Texture2D, All.TextureMinFilter, filter);
            GL.TexParameter(All.Texture2D, All.TextureMagFilter, filter);
        }

        /// <summary>
        /// Empty when no error is pending.
        /// </summary>
        public override string GetErrorString()
        {
            // Reads one pending error; the result is that error's enum name, or an empty string.
            All error = GL.GetError();
            return error != All.NoError ? error.ToString() : "";
        }
    }
}
