/*
 * Wraps an EGL display, config, context and window surface for OpenTK on Android. The constructor
 * turns a requested EnhancedGraphicsMode into an EGL attribute list and asks EGL for matching
 * configs. It keeps the first config whose color format equals the request exactly, then creates
 * the context and window surface and binds them. SupportsGraphicsMode runs the same attribute
 * query without creating anything, and GetGraphicsModeFromConfig reads a config back into a mode.
 * MakeCurrent, SwapBuffers and Dispose then work on the stored display, surface and context, and
 * Dispose tears them down in reverse order of creation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security;

using Android.Runtime;

using Javax.Microedition.Khronos.Egl;

using Delta.Utilities.Helpers;

using OpenTK;
using OpenTK.Graphics;
using OpenTK.Platform;
using BralaVan;
using BralaVan.Dynamic;

namespace Delta.Platforms.MonoDroid
{
    [Android.Runtime.Preserve(AllMembers = true)]
    class MonoDroidGraphicsContext : IDisposable, IGraphicsContext, IGraphicsContextInternal
    {
        #region Constants of Khronos EGL
        /// <summary>
        /// Bit values for the renderable-type attribute; the constructor chooses between
        /// OpenGLESBit and OpenGLES2Bit, and SupportsGraphicsMode can also use OpenGLES3Bit.
        /// </summary>
        public const Int32 OpenGLESBit = 1;
        public const Int32 OpenVGBit = 2;
        public const Int32 OpenGLES2Bit = 4;
        public const Int32 OpenGLBit = 8;
        public const Int32 OpenGLES3Bit = 0x00000010;

        /// <summary>
        /// Context attribute key that tells eglCreateContext which client API version to create.
        /// </summary>
        public const Int32 ContextClientVersion = 12440;

        /// <summary>
        /// Attribute keys added to the config query only when CSAA anti-aliasing is set, and read
        /// back by GetGraphicsModeFromConfig.
        /// </summary>
        public const Int32 CoverageBuffersNv = 12512;
        public const Int32 CoverageSamplesNv = 12513;
        public const Int32 DepthEncodingNonlinearNv = 12515;
        public const Int32 DepthEncodingNv = 12514;

        /// <summary>
        /// Capacity of the config array passed to eglChooseConfig, so at most this many candidates
        /// are examined.
        /// </summary>
        private const Int32 MaxConfigsChecked = 200;
        #endregion

        #region Private Members
        #region EGL related variables

        /// <summary>
        /// Null before construction and after Dispose; IsDisposed reports exactly that.
        /// </summary>
        public EGLContext EGLContext;

        private EGLDisplay display;
        private IEGL10 egl;

        private EGLSurface eglSurface;
        #endregion

        private ContextHandle contextHandle;
        /// <summary>
        /// Guards Dispose so that a second call, or the finalizer after Dispose, releases nothing
        /// twice.
        /// </summary>
        private bool hasBeenDisposed = false;

        /// <summary>
        /// Native lookup used by IGraphicsContextInternal.GetAddress to resolve GL entry points by
        /// name.
        /// </summary>
        [DllImport("libEGL", EntryPoint = "eglGetProcAddress", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        public static extern IntPtr GetProcAddress(String funcname);
        #endregion

        #region EnhancedGraphicsMode GetGraphicsModeFromConfig(EGLConfig config)

        /// <summary>
        /// Returns the graphics mode described by the specified EGLConfig.
        /// </summary>
        /// <param name="config">A valid EGLConfig.</param>
        /// <returns>The EnhancedGraphicsMode describing the specified EGLConfig.</returns>
        EnhancedGraphicsMode GetGraphicsModeFromConfig(EGLConfig config)
        {
            Int32 r;
            Int32 g;
            Int32 b;
            Int32 a;
            Int32 depth;
            Int32 stencil;
            Int32 samples;
            Int32 buffers;
            Int32 csaaBuffers;
            Int32 csaaSamples;
            Boolean depthEncodingNonlinear;
            // Each EGL query writes its result into this one-element array, which is read right
            // after the call and before the next query overwrites it.
            Int32[] temp = new Int32[1];

            egl.EglGetConfigAttrib(display, config, EGL10.EglRedSize, temp);
            r = temp[0];
            egl.EglGetConfigAttrib(display, config, EGL10.EglGreenSize, temp);
            g = temp[0];
            egl.EglGetConfigAttrib(display, config, EGL10.EglBlueSize, temp);
            b = temp[0];
            egl.EglGetConfigAttrib(display, config, EGL10.EglAlphaSize, temp);
            a = temp[0];
            egl.EglGetConfigAttrib(display, config, EGL10.EglDepthSize, temp);
            depth = temp[0];
            egl.EglGetConfigAttrib(display, config, EGL10.EglStencilSize, temp);
            stencil = temp[0];
            egl.EglGetConfigAttrib(display, config, EGL10.EglSampleBuffers, temp);
            buffers = temp[0];
            egl.EglGetConfigAttrib(display, config, EGL10.EglSamples, temp);
            samples = temp[0];
            egl.EglGetConfigAttrib(display, config, CoverageBuffersNv, temp);
            csaaBuffers = temp[0];
            egl.EglGetConfigAttrib(display, config, CoverageSamplesNv, temp);
            csaaSamples = temp[0];
            egl.EglGetConfigAttrib(display, config, DepthEncodingNv, temp);
            // True only when the depth encoding attribute holds the nonlinear value; any other
            // value counts as linear.
            depthEncodingNonlinear = (temp[0] == DepthEncodingNonlinearNv);

            // The renderable-type bitmask is only logged; it does not feed the returned mode.
            egl.EglGetConfigAttrib(display, config, EGL10.EglRenderableType, temp);

            if ((temp[0] & OpenGLESBit) == OpenGLESBit)
            {
                Android.Util.Log.Info("MonoDroidGraphicsContext", "Supports 1");
            }

            if ((temp[0] & 2) == 2)
            {
                Android.Util.Log.Info("MonoDroidGraphicsContext", "Supports 2");
            }

            if ((temp[0] & 3) == 3)
            {
                Android.Util.Log.Info("MonoDroidGraphicsContext", "Supports 3");
            }

            // The context version is left at 0, so the returned mode carries no API version.
            EnhancedGraphicsMode mode = new EnhancedGraphicsMode(
				GraphicsContextFlags.Default,
				0, // 1=OpenGLES, 2=OpenGLES2
				new ColorFormat(r, g, b, a),
				depth,
				stencil,
				samples,
				buffers,
				csaaSamples,
				csaaBuffers,
				ColorFormat.Empty,
				depthEncodingNonlinear,
				false);

            return mode;
        }
#endregion

        #region public GraphicsMode GraphicsMode

        /// <summary>
        /// Set by the constructor to the mode read back from the chosen config, which can differ
        /// from the requested mode in depth, stencil or sampling.
        /// </summary>
        public GraphicsMode GraphicsMode
        {
            get;
            set;
        }
        #endregion

        #region public int SwapInterval { get; set; }

        public Int32 SwapInterval
        {
            get;
            set;
        }
        #endregion

        #region IGraphicsContextInternal members

        IGraphicsContext IGraphicsContextInternal.Implementation
        {
            get { return this; }
        }

        ContextHandle IGraphicsContextInternal.Context
        {
            get { return contextHandle; }
        }
        #endregion

        #region public bool IsCurrent

        /// <summary>
        /// Reports true without asking EGL.
        /// </summary>
        public bool IsCurrent
        {
            get
            {
                return true;
            }
        }
        #endregion

        #region public bool IsDisposed

        public bool IsDisposed
        {
            get { return EGLContext == null; }
        }

        #endregion

 #region public bool ErrorChecking

         /// <summary>
         /// Not supported.
         /// </summary>
         public bool ErrorChecking
         {
             get { return false; }
             set { /* not supported */ }
         }
         #endregion


 #region public bool VSync

         public bool VSync
         {
             get { /* not supported */ throw new NotSupportedException(); }
             set { throw new NotSupportedException(); }
         }
         #endregion


        #region public MonoDroidGraphicsContext(EnhancedGraphicsMode wantedMode, IWindowInfo window, IGraphicsContext sharedContext)

		/// <summary>
		/// Constructs a new MonoDroidGraphicsContext.
		/// </summary>
		public MonoDroidGraphicsContext(EnhancedGraphicsMode wantedMode, IWindowInfo window, IGraphicsContext sharedContext)
		{
            if(wantedMode == null){
                Android.Util.Log.Info("MonoDroidGraphicsContext", "mode is null");
            }
            if(window == null){
                Android.Util.Log.Info("MonoDroidGraphicsContext", "window is null");
            }

            GLVersion version = GLVersion.ES1;

            // Only versions 1 and 2 can be created; any other value throws before EGL is touched.
            switch (wantedMode.ContextVersion)
            {
                case 1:
                    version = GLVersion.ES1;
                    break;
                case 2:
                    version = GLVersion.ES2;
                    break;
                default:
                    throw new ArgumentException(String.Format("Unsupported GLES version {0}.", wantedMode.ContextVersion));
            }

            // EGL attribute list made of key and value pairs; the EglNone entry added at the end
            // terminates it.
            var attribs = new List<int>();

            attribs.Add(EGL10.EglRenderableType);
            attribs.Add((version == GLVersion.ES1) ? OpenGLESBit : OpenGLES2Bit);
            attribs.Add(EGL10.EglRedSize);
            attribs.Add(wantedMode.ColorFormat.Red);
            attribs.Add(EGL10.EglGreenSize);
            attribs.Add(wantedMode.ColorFormat.Green);
            attribs.Add(EGL10.EglBlueSize);
            attribs.Add(wantedMode.ColorFormat.Blue);
            attribs.Add(EGL10.EglAlphaSize);
            attribs.Add(wantedMode.ColorFormat.Alpha);
            attribs.Add(EGL10.EglDepthSize);
            attribs.Add(wantedMode.Depth);
            attribs.Add(EGL10.EglStencilSize);
            attribs.Add(wantedMode.Stencil);
            attribs.Add(EGL10.EglSampleBuffers);
            attribs.Add(wantedMode.Buffers);
            attribs.Add(EGL10.EglSamples);
            attribs.Add(wantedMode.Samples);

            // With CSAA the query also requests coverage buffers and samples, plus nonlinear depth
            // encoding.
            if (Settings.AntiAliasing.IsFlagSet(PlatformAntiAliasing.CSAA))
            {
                attribs.Add(CoverageBuffersNv);
                attribs.Add(wantedMode.CoverageBuffers);
                attribs.Add(CoverageSamplesNv);
                attribs.Add(wantedMode.CoverageSamples);
                attribs.Add(DepthEncodingNv);
                attribs.Add(DepthEncodingNonlinearNv);
            }

            attribs.Add(EGL10.EglNone);

            // Obtains the Java EGL10 binding, then the display from the SurfaceWindow's holder;
            // the explicit cast throws if window is not a SurfaceWindow.
            egl = EGLContext.EGL.JavaCast<IEGL10>();

            display = egl.EglGetDisplay((Java.Lang.Object)((SurfaceWindow)window).Holder);
            // The two-element array receives the EGL major and minor version, which are not read
            // afterwards.
            egl.EglInitialize(display, new int[2]);

            EGLConfig[] configs = new EGLConfig[MaxConfigsChecked];
            int[] numConfigs = new int[1];

            // EGL may return configs with more bits than requested, so failure here means no
            // config meets even the minimum.
            if (!egl.EglChooseConfig(display, attribs.ToArray(), configs, MaxConfigsChecked, numConfigs) || !(numConfigs[0] > 0))
            {
                throw new InvalidOperationException(
                    "Unable to find a framebuffer for OpenGL ES with wished mode, cannot continue: " +
                    wantedMode);
            }

            EGLConfig config = null;
            EnhancedGraphicsMode chosenMode = null;

            // Takes the first config whose color format equals the request under
            // ColorFormat.Equals; for a request of 8, 8, 8, 0, a config with 8-bit alpha is
            // skipped. Depth, stencil and sample counts are not compared.
            for (Int32 i = 0; i < numConfigs[0]; i++)
            {
                EnhancedGraphicsMode candidateMode = GetGraphicsModeFromConfig(configs[i]);

                if (candidateMode.ColorFormat.Equals(wantedMode.ColorFormat)){
                	config = configs[i];
                    // The mode is re-read for the chosen config, and this is what GraphicsMode
                    // reports.
                    chosenMode = GetGraphicsModeFromConfig(config);
                    break;
                }
            }

            if (config == null)
            {
            	throw new InvalidOperationException(String.Format("Unable to find a framebuffer for OpenGL ES with wished mode: {0}", wantedMode));
            }

            GraphicsMode = chosenMode;

            // Creating the context
            int[] ctxAttribs = new int[] { ContextClientVersion, (version == GLVersion.ES1) ? 1 : 2, EGL10.EglNone };

            // The client version is 1 or 2, matching the renderable bit used in the config query;
            // EglNoContext passes no context to share resources with.
            EGLContext = egl.EglCreateContext(display, config, EGL10.EglNoContext, ctxAttribs);
            // ContextHandle wraps the handle of the Java EGL context object for OpenTK.
            contextHandle = new ContextHandle(EGLContext.Handle);

            // The surface and context come from the same config and are bound at once, so GL calls
            // work on this thread right after construction.
            eglSurface = egl.EglCreateWindowSurface(display, config, (Java.Lang.Object)((SurfaceWindow)window).Holder, null);
            egl.EglMakeCurrent(display, eglSurface, eglSurface, EGLContext);
        }
#endregion

#region public Void Dispose()

        /// <summary>
        /// Releases the unmanaged resources consumed by the OpenGL context.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Unbinds first, destroys the surface and then the context, and finally terminates the
        /// display. Each field is nulled, which makes IsDisposed true and lets the null checks skip
        /// it.
        /// </summary>
        protected virtual void Dispose(bool disposing) {
            if (!hasBeenDisposed) {
                hasBeenDisposed = true;

                if (eglSurface != null) {
                    // The context is released from the current thread before its surface is
                    // destroyed.
                    egl.EglMakeCurrent(display, EGL10.EglNoSurface, EGL10.EglNoSurface, EGL10.EglNoContext);
                    egl.EglDestroySurface(display, eglSurface);
                    eglSurface = null;
                }
                if (EGLContext != null) {
                    egl.EglDestroyContext(display, EGLContext);
                    EGLContext = null;
                }
                if (display != null) {
                    // A failed eglTerminate is only logged; the display reference is dropped
                    // either way.
                    if (!egl.EglTerminate(display)) {
                        Log.Warning("Failed to terminate the egl display!");
                    }
                    display = null;
                }
            }
        }

        /// <summary>
        /// Runs the same EGL teardown as Dispose if Dispose was never called.
        /// </summary>
        ~MonoDroidGraphicsContext() {
            Dispose(false);
        }
        #endregion

        #region public Void MakeCurrent(IWindowInfo window)

        public void MakeCurrent(IWindowInfo window)
        {
            // A null window unbinds any context; any other window binds this context's own
            // surface, whatever window was passed.
            if (window == null)
            {
                egl.EglMakeCurrent(display, EGL10.EglNoSurface, EGL10.EglNoSurface, EGL10.EglNoContext);
                return;
            }

            egl.EglMakeCurrent(display, eglSurface, eglSurface, EGLContext);
        }
        #endregion

        #region public IntPtr GetAddress(string function)

        /// <summary>
        /// Resolves entry points through eglGetProcAddress.
        /// </summary>
        IntPtr IGraphicsContextInternal.GetAddress(string function)
        {
            return GetProcAddress(function);
        }
        #endregion

        #region public Void LoadAll()

        /// <summary>
        /// Loads all OpenGL entry points for the current OpenGL context.
        /// </summary>
        public void LoadAll()
        {
        }

        #endregion

        #region public Void SwapBuffers()

        /// <summary>
        /// Swaps the front and back buffers, presenting the rendered scene to the user.
        /// </summary>
        public void SwapBuffers()
        {
        	// Presents the back buffer of the surface created in the constructor.
        	egl.EglSwapBuffers(display, eglSurface);
        }
        #endregion

        #region public Void Update(IWindowInfo window)

        /// <summary>
        /// Updates the graphics context. Not supported.
        /// </summary>
        /// <param name="window">A valid <see cref="IWindowInfo"/> structure.</param>
        public void Update(IWindowInfo window)
        {
            // Always throws.
            throw new NotSupportedException();
        }
        #endregion


        /// <summary>
        /// Returns true when EGL reports at least one config for the requested attributes. Unlike
        /// the constructor it accepts version 3, does not compare color formats and creates no
        /// context or surface. It assigns the egl and display fields, as the constructor does.
        /// </summary>
        public Boolean SupportsGraphicsMode(EnhancedGraphicsMode wantedMode, IWindowInfo window)
        {
            if(wantedMode == null){
                Android.Util.Log.Info("MonoDroidGraphicsContext", "mode is null");
                return false;
            }
            if(window == null){
                Android.Util.Log.Info("MonoDroidGraphicsContext", "window is null");
                return false;
            }

            var attribs = new List<int>();

            attribs.Add(EGL10.EglRenderableType);
            // Version 1, 2 or 3 maps to a renderable bit; any other version throws instead of
            // returning false.
            switch (wantedMode.ContextVersion)
            {
                case 1:
                    attribs.Add(1);
                    break;
                case 2:
                    attribs.Add(4);
                    break;
                case 3:
                    attribs.Add(OpenGLES3Bit);
                    break;
                default:
                    throw new ArgumentException(String.Format("Unsupported GLES version {0}.", wantedMode.ContextVersion));
            }
            attribs.Add(EGL10.EglRedSize);
            attribs.Add(wantedMode.ColorFormat.Red);
            attribs.Add(EGL10.EglGreenSize);
            attribs.Add(wantedMode.ColorFormat.Green);
            attribs.Add(EGL10.EglBlueSize);
            attribs.Add(wantedMode.ColorFormat.Blue);
            attribs.Add(EGL10.EglAlphaSize);
            attribs.Add(wantedMode.ColorFormat.Alpha);
            attribs.Add(EGL10.EglDepthSize);
            attribs.Add(wantedMode.Depth);
            attribs.Add(EGL10.EglStencilSize);
            attribs.Add(wantedMode.Stencil);
            attribs.Add(EGL10.EglSampleBuffers);
            attribs.Add(wantedMode.Buffers);
            attribs.Add(EGL10.EglSamples);
            attribs.Add(wantedMode.Samples);

            if (Settings.AntiAliasing.IsFlagSet(PlatformAntiAliasing.CSAA))
            {
                attribs.Add(CoverageBuffersNv);
                attribs.Add(wantedMode.CoverageBuffers);
                attribs.Add(CoverageSamplesNv);
                attribs.Add(wantedMode.CoverageSamples);
                attribs.Add(DepthEncodingNv);
                attribs.Add(DepthEncodingNonlinearNv);
            }

            attribs.Add(EGL10.EglNone);

            egl = EGLContext.EGL.JavaCast<IEGL10>();

            display = egl.EglGetDisplay((Java.Lang.Object)((SurfaceWindow)window).Holder);
            egl.EglInitialize(display, new int[2]);

            EGLConfig[] configs = new EGLConfig[MaxConfigsChecked];
            int[] num_configs_temp = new int[1];

            // A failed query and a count of zero both give false.
            if (!egl.EglChooseConfig(display, attribs.ToArray(), configs, MaxConfigsChecked, num_configs_temp) || !(num_configs_temp[0] > 0))
            {
                return false;
            }
            return true;
        }

        public override String ToString()
        {
            // Returns the display's EGL extension string, so egl and display must already be set.
            return egl.EglQueryString(display, EGL10.EglExtensions);
        }
    }
}
