/*
 * Renders into textures on OpenGL ES 2.0 through a framebuffer object with an optional depth
 * texture and, unless the target is depth-only, an RGB color texture. MakeSureIsLoaded builds the
 * FBO lazily while fboId is -1. Render runs Bind, the caller's draw delegate and Unbind in that
 * order; Bind saves the viewport into viewportData and Unbind restores it, and for depth-only
 * targets they switch color writes and face culling. DisposeTexture deletes whichever GL objects
 * exist and resets all three ids to -1, so the next MakeSureIsLoaded rebuilds them.
 */
using System;
using Android.Runtime;
using BralaVan;
using BralaVan.Dynamic;
using Delta.ContentSystem;
using Delta.Graphics;
using Delta.Utilities.Datatypes;
using Delta.Graphics.BaseOpenGL;

using OpenTK.Graphics.ES20;
using Delta.Utilities.Helpers;

namespace Delta.Graphics.OpenGLES20
{
    /// <summary>
    /// Provides methods and properties to create an RTT texture in OpenGL ES 2.0
    /// </summary>
    [Preserve(AllMembers = true)]
    class OpenGLES20RenderToTexture : BaseOpenGLRenderToTexture
    {
        public OpenGLES20RenderToTexture(string setTextureName, Size setSize, bool setIsDepthTexture, bool setIsShadowProjected, bool setIsDepthOnly)
            : base(setTextureName, setSize, setIsDepthTexture, setIsShadowProjected, setIsDepthOnly) { }

        #region Private methods
        
        /// <summary>
        /// Creates the FBO and its attachments while the FBO is bound, then checks completeness and
        /// rebinds the default framebuffer.
        /// </summary>
        private void CreateFbo()
        {
            GL.GenFramebuffers(1, out fboId);
            GL.BindFramebuffer(All.Framebuffer, fboId);

            // A depth texture is attached when one is requested or when the target renders depth
            // only.
            if (HasDepthTexture || isDepthOnly)
            {
                GL.GenTextures(1, out depthTextureId);
                GL.BindTexture(All.Texture2D, depthTextureId);

                // Unsigned-int depth storage the size of the target, allocated without initial
                // data.
                All pixelType = All.UnsignedInt;
                All depthType = All.DepthComponent;

                Log.Info("Creating depth buffer texture");

                try { GL.TexImage2D(All.Texture2D, 0, (int)depthType, (int)size.Width, (int)size.Height, 0, depthType, pixelType, IntPtr.Zero); }
                catch (Exception e)
                {
                    Log.Warning("Failed to GL.TexImage2D: " + e, false);
                }

                int filter = (int)All.Nearest;
                int wrap = (int)All.ClampToEdge;
                // Shadow-projected depth uses linear filtering and turns on depth comparison with
                // less-or-equal.
                if (IsShadowProjected)
                {
                    filter = (int)All.Linear;
                    wrap = (int)All.ClampToEdge;
                    int textureCompareMode = 0x884C; //GL_TEXTURE_COMPARE_MODE
                    int textureCompareFunc = 0x884D; //GL_TEXTURE_COMPARE_FUNC
                    int compareRToTexture = 0x884E; //GL_COMPARE_R_TO_TEXTURE
                    GL.TexParameter(All.Texture2D, (All)textureCompareMode, compareRToTexture);
                    GL.TexParameter(All.Texture2D, (All)textureCompareFunc, (int)All.Lequal);
                }
                GL.TexParameter(All.Texture2D, All.TextureMinFilter, filter);
                GL.TexParameter(All.Texture2D, All.TextureMagFilter, filter);
                GL.TexParameter(All.Texture2D, All.TextureWrapS, wrap);
                GL.TexParameter(All.Texture2D, All.TextureWrapT, wrap);

                // Attaches level 0 of the depth texture to the bound FBO, then unbinds the
                // texture.
                GL.FramebufferTexture2D(All.Framebuffer, All.DepthAttachment, All.Texture2D, depthTextureId, 0);
                GL.BindTexture(All.Texture2D, 0);
            }

            // Depth-only targets get no color attachment at all.
            if (!isDepthOnly)
            {
                GL.GenTextures(1, out textureId);
                GL.BindTexture(All.Texture2D, textureId);

                // A default IntPtr is zero, so TexImage2D allocates storage without uploading
                // pixels.
                IntPtr empty = new IntPtr();
                GL.TexParameter(All.Texture2D, All.TextureMinFilter, (int)All.Linear);
                GL.TexParameter(All.Texture2D, All.TextureMagFilter, (int)All.Linear);
                GL.TexParameter(All.Texture2D, All.TextureWrapS, (int)All.ClampToEdge);
                GL.TexParameter(All.Texture2D, All.TextureWrapT, (int)All.ClampToEdge);

                try { GL.TexImage2D(All.Texture2D, 0, (int)All.Rgb, (int)size.Width, (int)size.Height, 0, All.Rgb, All.UnsignedByte, empty); }
                catch (Exception e)
                {
                    Log.Warning("Failed to GL.TexImage2D: " + e, false);
                }

                GL.BindTexture(All.Texture2D, 0);
                // The texture is attached by name after it was unbound; attachment does not depend
                // on the current texture binding.
                GL.FramebufferTexture2D(All.Framebuffer, All.ColorAttachment0, All.Texture2D, textureId, 0);
            }

            // Completeness is only logged and never thrown, so an incomplete FBO stays in use.
            All status = GL.CheckFramebufferStatus(All.Framebuffer);

            switch (status)
            {
                case All.FramebufferComplete: break;

                case All.FramebufferIncompleteAttachment:
                    Log.Warning("FBO: One or more attachment points are not framebuffer attachment complete. This could mean thereâ€™s no texture attached or the format isnâ€™t renderable. For color textures this means the base format must be RGB or RGBA and for depth textures it must be a DEPTH_COMPONENT format. Other causes of this error are that the width or height is zero or the z-offset is out of range in case of render to volume.", false);
                    break;
                case All.FramebufferIncompleteMissingAttachment:
                    Log.Warning("FBO: There are no attachments.", false);
                    break;
                case All.FramebufferIncompleteDimensions:
                    Log.Warning("FBO: Attachments are of different size. All attachments must have the same width and height.", false);
                    break;
                case All.FramebufferUnsupported:
                    Log.Warning("FBO: This particular FBO configuration is not supported by the implementation.", false);
                    break;

                default:
                    Log.Warning("FBO: Status unknown. (Error " + status + ".)", false);
                    break;
            }
            // Restores the default framebuffer so creation leaves no FBO bound.
            GL.BindFramebuffer(All.Framebuffer, 0);
        }

        /// <summary>
        /// Bind render to texture.
        /// </summary>
        private void Bind()
        {
            // Creates the FBO on first use, before its id is bound.
            MakeSureIsLoaded();
            // The current viewport is saved so Unbind can restore it after rendering at the
            // texture's size.
            GL.GetInteger(All.Viewport, viewportData);
            GL.Viewport(0, 0, (int)size.Width, (int)size.Height);
            GL.BindFramebuffer(All.Framebuffer, fboId);
            // The color buffer is cleared to white first.
            GL.ClearColor(1, 1, 1, 1);
            GL.Clear(ClearBufferMask.ColorBufferBit);

            // Depth-only targets clear to black, turn off color writes, cull front faces and force
            // depth writes on before clearing depth, then return so the color-mask reset below
            // does not run.
            if (isDepthOnly)
            {
                GL.ClearColor(0, 0, 0, 1);
                GL.ColorMask(false, false, false, false);
                GL.Enable(All.CullFace);
                GL.CullFace(All.Front);
                bool oldDepthWrite = Graphic.DepthWrite;
                Graphic.DepthWrite = true;
                GL.Clear(ClearBufferMask.ColorBufferBit | ClearBufferMask.DepthBufferBit);
                return;
            }
            // Color targets re-enable color writes and clear both color and depth.
            GL.ColorMask(true, true, true, true);
            GL.Clear(ClearBufferMask.ColorBufferBit | ClearBufferMask.DepthBufferBit);
        }

        /// <summary>
        /// Unbind render to texture
        /// </summary>
        private void Unbind()
        {
            // The hook runs while the FBO is still bound, before output goes back to the screen.
            if (RenderingHook != null)
                RenderingHook();

            GL.BindFramebuffer(All.Framebuffer, 0);
            // Restores the x, y, width and height saved by Bind.
            GL.Viewport(viewportData[0], viewportData[1], viewportData[2], viewportData[3]);
            // Undoes the depth-only state: color writes come back on and culling returns to back
            // faces, while culling itself stays enabled.
            if (isDepthOnly)
            {
                GL.ColorMask(true, true, true, true);
                GL.CullFace(All.Back);
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Uses the render to texture.
        /// </summary>
        public override void Render(RunDelegate renderDelegate)
        {
            // The delegate draws into the FBO only between Bind and Unbind.
            Bind();
            renderDelegate();
            Unbind();
        }

        /// <summary>
        /// Creates the frame buffer if it has not been created yet.
        /// </summary>
        public override void MakeSureIsLoaded()
        {
            // -1 marks the FBO as not yet created; DisposeTexture sets it back so the FBO is
            // rebuilt on next use.
            if (fboId == -1)
            {
                Log.Info("Creating new texture handles for RTT " + Name);
                
                CreateFbo();
            }
        }

        /// <summary>
        /// Determines whether the specified Image has same AtlasImage.
        /// </summary>
        /// <returns><c>true</c> if the specified other has same AtlasImage; otherwise, <c>false</c>.</returns>
        /// <param name="other">The specified Image.</param>
        public override bool HasSameAtlasImage(Image other)
        {
            // A render target never shares an atlas with any image.
            return false;
        }

        /// <summary>
        /// Loads specified file as an RTT texture.
        /// </summary>
        /// <returns>Native data of the loaded RTT texture.</returns>
        /// <param name="filename">The name of the file to load into the RTT.</param>
        protected override object LoadData(string filename)
        {
            // Nothing is loaded from a file; the GL objects come from CreateFbo.
            return 0;
        }

        /// <summary>
        /// Loads fallback data for the RTT texture in case it loading the original data failed.
        /// </summary>
        /// <returns>Fallback native data of the loaded RTT texture.</returns>
        protected override object LoadFallbackData()
        {
            // Nothing needs a fallback, so this returns the same 0 as LoadData.
            return 0;
        }

        /// <summary>
        /// Disposes the texture.
        /// </summary>
        public override void DisposeTexture()
        {
            Log.Info("Clearing RTT");

            // Each id is deleted only if it was created; depth-only targets have no color texture,
            // and others may have no depth texture.
            if (textureId != -1)
            {
                GL.DeleteTextures(1, ref textureId);
            }
            if (depthTextureId != -1)
            {
                GL.DeleteTextures(1, ref depthTextureId);
            }
            if (fboId != -1)
            {
                GL.DeleteFramebuffers(1, ref fboId);
            }

            Log.Info("Invalidating RTT texture handles");

            // All ids go back to -1 so MakeSureIsLoaded recreates the FBO.
            textureId = -1;
            depthTextureId = -1;
            fboId = -1;
        }

        #endregion

        static public bool printinfo = false;

        /// <summary>
        /// Holds x, y, width and height from GetInteger in Bind; Unbind reads it back.
        /// </summary>
        int[] viewportData = new int[4];
	}
}
