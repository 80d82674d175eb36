using Android.Runtime;
using BralaVan.Dynamic;
using Delta.ContentSystem.Graphics.Vertices;
using Delta.Graphics.BaseOpenGL;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Datatypes.Graphics;
using OpenTK.Graphics.ES20;

namespace Delta.Graphics.OpenGLES20
{
    /// <summary>
    /// Graphic module on OpenGL ES 2.0. It needs the graphics context of the game view to be
    /// current on the thread that creates it and draws.
    /// </summary>
    [Preserve(AllMembers = true)]
    internal class OpenGLES20Graphic : Graphic
    {
        #region Constants
        private const All Zero = (All)0;
        private const All One = (All)1;
        private const All Lines = (All)0x0001;
        private const All OneMinusSrcColor = (All)0x0301;
        private const All SrcAlpha = (All)0x0302;
        private const All OneMinusSrcAlpha = (All)0x0303;
        private const All DstColor = (All)0x0306;
        private const All Dither = (All)0x0BD0;
        private const All Byte = (All)0x1400;
        private const All Short = (All)0x1402;
        #endregion

        #region Properties
        /// <summary>
        /// True once a graphic module was made, so textures and buffers can be created.
        /// </summary>
        internal static bool Initialized { get; private set; }

        internal BaseOpenGLBinding Binding { get; private set; }
        #endregion

        #region Constructors
        public OpenGLES20Graphic()
            : base("OpenGLES20")
        {
            Binding = Factory.Create<BaseOpenGLBinding>();
            GL.DepthFunc(All.Lequal);
            Initialized = true;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Points the attributes of the shader at the elements of the vertex format in the bound
        /// vertex buffer.
        /// </summary>
        internal static void SetupVertexFormat(BaseOpenGLShader shader, VertexFormat format)
        {
            foreach (VertexElement element in format.Elements)
            {
                int location = shader.GetAttribute(GetAttributeName(element.Type));
                if (location < 0)
                    continue;
                All type = element.IsByteFormat ? All.UnsignedByte : element.IsSignedByteFormat ? Byte :
                    element.IsShortFormat ? Short : All.Float;
                GL.EnableVertexAttribArray(location);
                GL.VertexAttribPointer(location, element.ComponentCount, type, element.IsNormalized,
                    format.LengthInBytes, (System.IntPtr)element.Offset);
            }
        }

        /// <summary>
        /// Primitive type of a geometry: line lists or triangle lists.
        /// </summary>
        internal static All GetDrawMode(bool isLineData)
        {
            return isLineData ? Lines : All.Triangles;
        }

        internal static string GetAttributeName(VertexElementType type)
        {
            switch (type)
            {
                case VertexElementType.Position2D:
                case VertexElementType.Position3D: return VertexElement.OpenGLPositionAttribute;
                case VertexElementType.Normal: return VertexElement.OpenGLNormalAttribute;
                case VertexElementType.Tangent: return VertexElement.OpenGLTangentAttribute;
                case VertexElementType.Binormal: return VertexElement.OpenGLBinormalAttribute;
                case VertexElementType.Color: return VertexElement.OpenGLColorAttribute;
                case VertexElementType.LightMapUV: return VertexElement.OpenGLLightMapTexCoordAttribute;
                case VertexElementType.ExtraUV: return VertexElement.OpenGLExtraTexCoordAttribute;
                case VertexElementType.SkinIndices: return VertexElement.OpenGLSkinIndicesAttribute;
                case VertexElementType.SkinWeights: return VertexElement.OpenGLSkinWeightsAttribute;
                default: return VertexElement.OpenGLTexCoordAttribute;
            }
        }

        protected override BlendMode SwitchBlendMode(BlendMode wishedBlendMode)
        {
            switch (wishedBlendMode)
            {
                case BlendMode.Opaque:
                case BlendMode.AlphaTest:
                    GL.Disable(All.Blend);
                    return wishedBlendMode;
                case BlendMode.Additive:
                    GL.BlendFunc(SrcAlpha, One);
                    break;
                case BlendMode.Subtractive:
                    GL.BlendFunc(Zero, OneMinusSrcColor);
                    break;
                case BlendMode.LightEffect:
                    GL.BlendFunc(DstColor, One);
                    break;
                default:
                    GL.BlendFunc(SrcAlpha, OneMinusSrcAlpha);
                    break;
            }
            GL.Enable(All.Blend);
            return wishedBlendMode;
        }

        protected override void SwitchDepthWrite(bool enabled)
        {
            GL.DepthMask(enabled);
        }

        protected override bool SwitchTextureFiltering(bool switchToOn)
        {
            Binding.TextureFilteringMode(switchToOn ? TextureFilterMode.Linear : TextureFilterMode.Nearest);
            return switchToOn;
        }

        protected override void SwitchBackFaceCulling(bool switchToOn)
        {
            if (switchToOn)
            {
                GL.CullFace(All.Back);
                GL.Enable(All.CullFace);
            }
            else
                GL.Disable(All.CullFace);
        }

        protected override void SwitchDepthBuffer(bool switchToOn)
        {
            Binding.SetDepthTest(switchToOn);
        }

        /// <summary>
        /// OpenGL ES 2.0 has no perspective correction or quality hints, so only dithering is
        /// switched.
        /// </summary>
        protected override void SwitchDitheringAndNicestHints(bool useDithering, bool usePerspectiveCorrection, bool otherHints)
        {
            if (useDithering)
                GL.Enable(Dither);
            else
                GL.Disable(Dither);
        }

        protected override void SetViewportSize(int width, int height)
        {
            Binding.Viewport(0, 0, width, height);
        }

        protected override void Clear(Color clearColor, bool clearDepthBuffer)
        {
            Binding.SetClearColor(clearColor.R, clearColor.G, clearColor.B, clearColor.A);
            Binding.Clear(true, clearDepthBuffer);
        }

        /// <summary>
        /// Renders what was drawn in the frame, then hands the commands to the driver; the game
        /// view swaps the buffers.
        /// </summary>
        public override void Show()
        {
            if (RenderToTexture.RenderingHook != null)
                RenderToTexture.RenderingHook();
            GL.Flush();
        }
        #endregion
    }
}
