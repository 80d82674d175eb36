/*
 * Graphic back end for desktop OpenGL through OpenTK. The base class calls the Switch and Set
 * overrides to change render state, and each one turns a request into GL calls, some of them
 * through the shared OpenTK binding object. Device is static, so every instance and
 * SetupVertexFormat work with whichever context was current when the last instance was built. Show
 * ends a frame: it runs the render-to-texture hook first and swaps buffers afterwards, so hooked
 * rendering lands in the frame that is shown.
 */
using System;
using Delta.ContentSystem.Graphics.Vertices;
using Delta.Graphics.BaseOpenGL;
using Delta.Graphics.OpenGLES20;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Datatypes.Graphics;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;

namespace Delta.Graphics.OpenTK
{
    /// <summary>
    /// Graphic module on desktop OpenGL through OpenTK. It draws with the OpenTK graphics context
    /// that is current on the thread that creates it.
    /// </summary>
    internal class OpenTKGraphic : Graphic
    {
        #region Properties
        /// <summary>
        /// The graphics context drawn with, null when no context was current at creation.
        /// </summary>
        internal static IGraphicsContext Device { get; private set; }

        /// <summary>
        /// Holds the OpenTK implementation of the shared OpenGL calls; viewport, clear, depth test
        /// and filtering go through it.
        /// </summary>
        internal BaseOpenGLBinding Binding { get; private set; }
        #endregion

        #region Constructors
        public OpenTKGraphic()
            : base("OpenTK")
        {
            Binding = new OpenTKBinding();
            // This overwrites the static Device for all instances, so the most recently built
            // graphic decides which context Show swaps.
            Device = GraphicsContext.CurrentContext;
            // GL state can only be set while a context is current; Lequal also lets fragments at
            // the same depth as the stored value pass.
            if (Device != null)
                GL.DepthFunc(DepthFunction.Lequal);
        }
        #endregion

        #region Methods
        /// <summary>
        /// Points the attributes of the shader at the elements of the vertex format in the bound
        /// vertex buffer; a bound vertex array object keeps them.
        /// </summary>
        internal static void SetupVertexFormat(OpenTKShader shader, VertexFormat format)
        {
            // Elements the shader does not declare are skipped, so one format can serve shaders
            // that use only some of its attributes.
            foreach (VertexElement element in format.Elements)
            {
                // GetAttribute gives a negative location for a name the shader lacks; such an
                // element is left unbound.
                int location = shader.GetAttribute(OpenGLES20Graphic.GetAttributeName(element.Type));
                if (location < 0)
                    continue;
                // The flags are tested in order: byte, then signed byte, then short, and anything
                // else is read as float.
                VertexAttribPointerType type = element.IsByteFormat ? VertexAttribPointerType.UnsignedByte :
                    element.IsSignedByteFormat ? VertexAttribPointerType.Byte :
                    element.IsShortFormat ? VertexAttribPointerType.Short : VertexAttribPointerType.Float;
                GL.EnableVertexAttribArray(location);
                // The stride is the whole vertex size and the offset is the element's byte offset
                // inside the bound buffer, passed in pointer form. For example, with a 16-byte
                // vertex and texture coordinates at offset 8, every vertex is read 8 bytes into
                // its 16-byte record.
                GL.VertexAttribPointer(location, element.ComponentCount, type, element.IsNormalized,
                    format.LengthInBytes, (IntPtr)element.Offset);
            }
        }

        protected override BlendMode SwitchBlendMode(BlendMode wishedBlendMode)
        {
            switch (wishedBlendMode)
            {
                // Opaque and AlphaTest turn blending off and return early, so the Enable call
                // below never runs for them.
                case BlendMode.Opaque:
                case BlendMode.AlphaTest:
                    GL.Disable(EnableCap.Blend);
                    return wishedBlendMode;
                case BlendMode.Additive:
                    GL.BlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.One);
                    break;
                case BlendMode.Subtractive:
                    GL.BlendFunc(BlendingFactorSrc.Zero, BlendingFactorDest.OneMinusSrcColor);
                    break;
                case BlendMode.LightEffect:
                    GL.BlendFunc(BlendingFactorSrc.DstColor, BlendingFactorDest.One);
                    break;
                // Any other mode gets standard alpha blending.
                default:
                    GL.BlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.OneMinusSrcAlpha);
                    break;
            }
            // Blending is switched on for every mode that set a blend function above.
            GL.Enable(EnableCap.Blend);
            return wishedBlendMode;
        }

        protected override void SwitchDepthWrite(bool enabled)
        {
            GL.DepthMask(enabled);
        }

        /// <summary>
        /// The return value tells the base class which state is now set, and here it is always the
        /// requested one.
        /// </summary>
        protected override bool SwitchTextureFiltering(bool switchToOn)
        {
            Binding.TextureFilteringMode(switchToOn ? TextureFilterMode.Linear : TextureFilterMode.Nearest);
            return switchToOn;
        }

        protected override void SwitchBackFaceCulling(bool switchToOn)
        {
            // Only back faces are culled; front faces are always drawn while culling is on.
            if (switchToOn)
            {
                GL.CullFace(CullFaceMode.Back);
                GL.Enable(EnableCap.CullFace);
            }
            else
                GL.Disable(EnableCap.CullFace);
        }

        protected override void SwitchDepthBuffer(bool switchToOn)
        {
            Binding.SetDepthTest(switchToOn);
        }

        protected override void SwitchDitheringAndNicestHints(bool useDithering, bool usePerspectiveCorrection, bool otherHints)
        {
            if (useDithering)
                GL.Enable(EnableCap.Dither);
            else
                GL.Disable(EnableCap.Dither);
            // Perspective correction has its own switch, while line and polygon smoothing share
            // the otherHints flag.
            GL.Hint(HintTarget.PerspectiveCorrectionHint, usePerspectiveCorrection ? HintMode.Nicest : HintMode.Fastest);
            GL.Hint(HintTarget.LineSmoothHint, otherHints ? HintMode.Nicest : HintMode.Fastest);
            GL.Hint(HintTarget.PolygonSmoothHint, otherHints ? HintMode.Nicest : HintMode.Fastest);
        }

        protected override void SetViewportSize(int width, int height)
        {
            Binding.Viewport(0, 0, width, height);
        }

        /// <summary>
        /// The color buffer is always cleared, and the depth buffer only on request.
        /// </summary>
        protected override void Clear(Color clearColor, bool clearDepthBuffer)
        {
            Binding.SetClearColor(clearColor.R, clearColor.G, clearColor.B, clearColor.A);
            Binding.Clear(true, clearDepthBuffer);
        }

        /// <summary>
        /// Renders what was drawn in the frame and shows it by swapping the buffers of the context.
        /// </summary>
        public override void Show()
        {
            if (RenderToTexture.RenderingHook != null)
                RenderToTexture.RenderingHook();
            // Without a current context at creation nothing is swapped, so the frame is never
            // shown.
            if (Device != null)
                Device.SwapBuffers();
        }
        #endregion
    }
}
