namespace Delta.Graphics.OpenTK
{
    using global::OpenTK.Graphics.OpenGL;
    using BralaVan;
    using BralaVan.Dynamic;
    using Delta.Graphics.BaseOpenGL;
    using Delta.Utilities.Datatypes;
    using Delta.Utilities.Helpers;

    /// <summary>
    /// Off-screen render target backed by an EXT framebuffer object. It holds a depth texture, a
    /// color texture, or both. The GL objects are created lazily on the first bind, not in the
    /// constructor.
    /// </summary>
    internal class OpenTKRenderToTexture : BaseOpenGLRenderToTexture
    {
        /// <summary>
        /// Render to texture
        /// </summary>
        /// <param name="setTextureName">Texture name</param>
        /// <param name="setSize">Render to texture size</param>
        /// <param name="setHasDepthTexture">Indicates whether this texture has a depth texture or not</param>
        /// <param name="setIsShadowProjected">Indicates whether this texture is to be used to hold a shadow projection or not</param>
        /// <param name="setIsDepthOnly">Indicates whether this texture is only color or depth</param>
        public OpenTKRenderToTexture(string setTextureName, Size setSize, bool setHasDepthTexture, bool setIsShadowProjected, bool setIsDepthOnly)
            : base(setTextureName, setSize, setHasDepthTexture, setIsShadowProjected, setIsDepthOnly)
        {
        }

        /// <summary>
        /// Creates FBO texture.
        /// </summary>
        private void CreateFbo()
        {
            // A plain substring test on the extension string. If it fails, fboId is left
            // untouched, so MakeSureIsLoaded calls this again on every later bind and warns each
            // time.
            bool isFboSupported = GL.GetString(StringName.Extensions).Contains("EXT_framebuffer_object");
            if (!isFboSupported)
            {
                Log.Warning("Can't create FBO RenderTexture... Please update your graphic card.");
                return;
            }

            // generate FBO
            GL.Ext.GenFramebuffers(1, out fboId);
            // The FBO must stay bound through the attachments and the status check below, because
            // both act on the currently bound framebuffer.
            GL.Ext.BindFramebuffer(FramebufferTarget.Framebuffer, fboId);

            // Depth-only implies a depth texture even when HasDepthTexture is false.
            if (HasDepthTexture || isDepthOnly)
            {
                GL.GenTextures(1, out depthTextureId);
                GL.BindTexture(TextureTarget.Texture2D, depthTextureId);
                PixelInternalFormat pixelInternalFormat = PixelInternalFormat.DepthComponent;
                // Matches the depth texture precision to Settings.DepthBufferSize. Any value other
                // than 16, 24 or 32 falls back to unsized DepthComponent, and the driver chooses
                // the precision.
                switch (Settings.DepthBufferSize)
                {
                    case 16:
                        pixelInternalFormat = PixelInternalFormat.DepthComponent16;
                        break;
                    case 24:
                        pixelInternalFormat = PixelInternalFormat.DepthComponent24;
                        break;
                    case 32:
                        pixelInternalFormat = PixelInternalFormat.DepthComponent32;
                        break;
                }

                // A null data pointer only allocates storage, so the pixel type has no effect.
                // Width and height are truncated to int, e.g. 511.7 becomes 511.
                GL.TexImage2D(TextureTarget.Texture2D, 0, pixelInternalFormat, (int)size.Width, (int)size.Height, 0, PixelFormat.DepthComponent, PixelType.UnsignedByte, System.IntPtr.Zero);

                // Plain depth targets are sampled with nearest filtering. Wrapping is ClampToEdge
                // in both branches.
                int param = (int)TextureMinFilter.Nearest;
                int wrapping = (int)TextureWrapMode.ClampToEdge;
                // Shadow maps turn on hardware depth comparison. Sampling then yields whether the
                // R coordinate is less than or equal to the stored depth, returned as intensity,
                // and linear filtering blends neighbouring results.
                if (IsShadowProjected)
                {
                    param = (int)TextureMinFilter.Linear;
                    wrapping = (int)TextureWrapMode.ClampToEdge;
                    GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureCompareMode, (int)TextureCompareMode.CompareRToTexture);
                    GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureCompareFunc, (int)All.Lequal);
                    GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.DepthTextureMode, (int)All.Intensity);
                }

                GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMinFilter, param);
                GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMagFilter, param);
                GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureWrapS, wrapping);
                GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureWrapT, wrapping);

                // attach FBO texture
                GL.Ext.FramebufferTexture2D(FramebufferTarget.Framebuffer, FramebufferAttachment.DepthAttachment, TextureTarget.Texture2D, depthTextureId, 0);

                // Unbinding the texture does not detach it; the FBO keeps its attachment.
                GL.BindTexture(TextureTarget.Texture2D, 0);

                // Without a color attachment, the draw and read buffers must be None, or the
                // status check reports an incomplete draw or read buffer.
                if (isDepthOnly)
                {
                    GL.DrawBuffer(DrawBufferMode.None);
                    GL.ReadBuffer(ReadBufferMode.None);
                }
            }

            // Every target that is not depth-only gets a linear-filtered RGBA color texture on
            // ColorAttachment0.
            if (!isDepthOnly)
            {
                GL.GenTextures(1, out textureId);
                GL.BindTexture(TextureTarget.Texture2D, textureId);
                GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMinFilter, (int)TextureMinFilter.Linear);
                GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMagFilter, (int)TextureMagFilter.Linear);
                GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureWrapS, (int)TextureWrapMode.Clamp);
                GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureWrapT, (int)TextureWrapMode.Clamp);

                // create empty texture
                GL.TexImage2D(TextureTarget.Texture2D, 0, PixelInternalFormat.Rgba, (int)size.Width, (int)size.Height, 0, PixelFormat.Rgba, PixelType.Float, System.IntPtr.Zero);

                // unbind
                GL.BindTexture(TextureTarget.Texture2D, 0);

                // attach FBO texture
                GL.Ext.FramebufferTexture2D(FramebufferTarget.Framebuffer, FramebufferAttachment.ColorAttachment0, TextureTarget.Texture2D, textureId, 0);
            }

            // Any failure is only logged. fboId is kept either way, so this method is not run
            // again and later renders still bind this object.
            FramebufferErrorCode framebufferErrorCode = GL.Ext.CheckFramebufferStatus(FramebufferTarget.Framebuffer);
            switch (framebufferErrorCode)
            {
                case FramebufferErrorCode.FramebufferIncompleteAttachment:
                    Log.Warning("FBO: One or more attachment points are not framebuffer attachment complete. This could mean there’s no texture attached or the format isn’t renderable. For color textures this means the base format must be RGB or RGBA and for depth textures it must be a DEPTH_COMPONENT format. Other causes of this error are that the width or height is zero or the z-offset is out of range in case of render to volume.");
                    break;
                case FramebufferErrorCode.FramebufferIncompleteMissingAttachment:
                    Log.Warning("FBO: There are no attachments.");
                    break;
                case FramebufferErrorCode.FramebufferIncompleteDimensionsExt:
                    Log.Warning("FBO: Attachments are of different size. All attachments must have the same width and height.");
                    break;
                case FramebufferErrorCode.FramebufferIncompleteFormatsExt:
                    Log.Warning("FBO: The color attachments have different format. All color attachments must have the same format.");
                    break;
                case FramebufferErrorCode.FramebufferIncompleteDrawBuffer:
                    Log.Warning("FBO: An attachment point referenced by GL.DrawBuffers() doesn’t have an attachment.");
                    break;
                case FramebufferErrorCode.FramebufferIncompleteReadBuffer:
                    Log.Warning("FBO: The attachment point referenced by GL.ReadBuffers() doesn’t have an attachment.");
                    break;
                case FramebufferErrorCode.FramebufferUnsupported:
                    Log.Warning("FBO: This particular FBO configuration is not supported by the implementation.");
                    break;
                case FramebufferErrorCode.FramebufferComplete:
                    // nothing
                    break;
                default:
                    Log.Warning("FBO: Status unknown. (yes, this is really bad.)");
                    break;
            }

            // unbind
            GL.Ext.BindFramebuffer(FramebufferTarget.Framebuffer, 0);
        }

        /// <summary>
        /// Bind texture
        /// </summary>
        private void Bind()
        {
            // Creates the FBO on first use.
            MakeSureIsLoaded();

            // Saves the viewport so that the PopAttrib in Unbind restores it. Every Bind must be
            // paired with an Unbind, or the attribute stack grows.
            GL.PushAttrib(AttribMask.ViewportBit);

            // set viewport to texture dimensions
            GL.Viewport(0, 0, (int)size.Width, (int)size.Height);
            // Aspect ratio follows the texture size while it is bound; Unbind restores the screen
            // ratio.
            Screen.CalculateAspectRatio(size.Width, size.Height);

            // bind to off-screen render target
            GL.Ext.BindFramebuffer(FramebufferTarget.Framebuffer, fboId);

            // Shadow pass: culling front faces leaves back faces in the depth map, a common way to
            // reduce self-shadowing artifacts. Unbind switches culling back to back faces.
            if (isDepthOnly)
            {
                GL.Enable(EnableCap.CullFace);
                GL.CullFace(CullFaceMode.Front);

                // glClear respects the depth mask, so depth writing is enabled for the clear and
                // stays on while the render delegate fills the depth map. Only alpha stays
                // writable in color. Returns before the color-pass setup below.
                Graphic.DepthWrite = true;
                GL.ColorMask(false, false, false, true);
                GL.Clear(ClearBufferMask.DepthBufferBit | ClearBufferMask.ColorBufferBit | ClearBufferMask.StencilBufferBit);

                return;
            }

            // glClear respects these masks, so writing is re-enabled in case an earlier pass
            // disabled it.
            GL.ColorMask(true, true, true, true);
            GL.DepthMask(true);

            // clear color and depth buffers
            GL.Clear(ClearBufferMask.ColorBufferBit | ClearBufferMask.DepthBufferBit);
        }

        /// <summary>
        /// Unbind texture
        /// </summary>
        private void Unbind()
        {
            // Runs while the FBO is still bound, so anything the hook draws lands in this texture.
            if (RenderToTexture.RenderingHook != null)
            {
                RenderToTexture.RenderingHook();
            }

            // bind back to main framebuffer
            GL.Ext.BindFramebuffer(FramebufferTarget.Framebuffer, 0);

            // restore all GL attributes
            GL.PopAttrib();

            // restore aspect ratio
            Screen.CalculateAspectRatio();

            // Undoes the color mask and cull mode set in Bind's depth-only branch. Culling itself
            // stays enabled.
            if (isDepthOnly)
            {
                GL.Disable(EnableCap.StencilTest);
                GL.ColorMask(true, true, true, true);
                GL.CullFace(CullFaceMode.Back);
            }
        }

        /// <summary>
        /// Renders to the texture
        /// </summary>
        /// <param name="renderDelegate">The render delegate</param>
        public override void Render(RunDelegate renderDelegate)
        {
            // Order matters: Bind sets up the viewport, aspect ratio and framebuffer that the
            // delegate draws into, and Unbind restores them.
            Bind();

            renderDelegate();

            Unbind();
        }

        /// <summary>
        /// Be sure the image is loaded
        /// </summary>
        public override void MakeSureIsLoaded()
        {
            // -1 marks a render target whose FBO has not been created yet.
            if (fboId == -1)
            {
                CreateFbo();
            }
        }

        /// <summary>
        /// Determines whether this image has the same atlas image as the given one
        /// </summary>
        /// <param name="other">Other image</param>
        /// <returns>True if they are equal.</returns>
        public override bool HasSameAtlasImage(Image other)
        {
            // Render targets never share an atlas image with anything.
            return false;
        }

        /// <summary>
        /// Loads the actual file data.
        /// </summary>
        /// <param name="filename">File name</param>
        /// <returns>Loaded data</returns>
        protected override object LoadData(string filename)
        {
            // There is no file data; the texture exists only on the GPU and is made by CreateFbo.
            return 0;
        }

        /// <summary>
        /// Loads the fallback file data.
        /// </summary>
        /// <returns>Fallback data</returns>
        protected override object LoadFallbackData()
        {
            return 0;
        }

        /// <summary>
        /// Dispose the texture handler.
        /// </summary>
        public override void DisposeTexture()
        {
        }
    }
}
