/*
 * Hosts the game's OpenGL ES view on Android. On load it either resumes an application that is
 * already running or finds and starts the game's MonoDroidMainStarter. Each rendered frame sets
 * the viewport, runs one application step and swaps buffers. The first frame also reads the
 * driver's extension and renderer strings, decides whether advanced shaders are used and saves
 * that choice. The constructor and DestroyFrameBuffer share the static invalidateLock, so content
 * disposal and frame buffer teardown run as one step against any other holder of that lock.
 */
using System;
using System.Text;
using System.Security;

using Android.Views;

using BralaVan;
using BralaVan.Dynamic;
using Delta.Utilities.Helpers;

using Javax.Microedition.Khronos.Egl;

using OpenTK.Graphics;
using OpenTK.Platform;
using OpenTK;
using Delta.Utilities.Datatypes;

namespace Delta.Platforms.MonoDroid
{    
    [Android.Runtime.Preserve(AllMembers=true)]
    public class MonoDroidGameView : DeltaGameView
    {
        /// <summary>
        /// Shared lock: DestroyFrameBuffer holds it across content disposal and base teardown, and
        /// the constructor holds it while choosing the graphic module.
        /// </summary>
        public static object invalidateLock = new object();
        /// <summary>
        /// Optional hook invoked before the frame buffer is destroyed; when it is null, nothing
        /// extra is disposed.
        /// </summary>
        public static InvalidateAllContentDelegate DisposeContent;

        private bool restarting = false;
        /// <summary>
        /// Makes the one-time capability probe in OnRenderFrame run on the first frame only.
        /// </summary>
        private bool firstFrame = true;
        
#region Constructors
        public MonoDroidGameView(Android.Content.Context context, EnhancedGraphicsMode graphicsMode)
             : base(context, graphicsMode)
        {
            lock(MonoDroidGameView.invalidateLock){
                Settings.Debug.GraphicModule = "OpenGLES20";
            }
        }
#endregion
        
#region DestroyFrameBuffer()
        internal override void DestroyFrameBuffer()
        {
        	// Content is disposed first, while the base frame buffer still exists, and both steps
        	// stay inside the lock.
        	lock(MonoDroidGameView.invalidateLock){
        		if (DisposeContent != null) {
                    DisposeContent();
                }
        		
        		base.DestroyFrameBuffer();
        	}
        }
#endregion

#region Protected Methods

#region OnLoad
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // A running application means the view is being re-created, so the existing loop is
            // resumed instead of starting the game a second time.
            if (Application.IsRunning)
            {
                this.restarting = true;

                BringToFront();
                Run();
                return;
            }
            else
            {
                // Looks up a concrete subclass of the abstract starter in the loaded assemblies;
                // without one there is no game entry point, so the app quits.
                System.Type type = Factory.GetImplementationFromLoadedAssemblies(typeof(MonoDroidMainStarter));
                
                if (type != null)
                {
                	MonoDroidMainStarter mainStarter = (MonoDroidMainStarter)Factory.CreateInstance(type);
                    mainStarter.StartMainMethod();
                }
                else
                {
                    Log.Warning("Could not find implementation for MonoDroidMainStarter. Aborting...");
                    Application.Quit();
                }
            }
        }
#endregion

#region OnRenderFrame
        protected override void OnRenderFrame(FrameEventArgs e)
        {
            // Quit is checked before any GL call, so no frame work is done once the application
            // has quit.
            if (MonoDroidApplication.AppHasQuit) {
                MonoDroidActivity.Quit();
                return;
            }

            // The viewport and scissor are reset to Settings.Resolution on every frame, not only
            // on the first.
            GraphicsContext.MakeCurrent(Window);
            OpenTK.Graphics.ES20.GL.Viewport(0, 0, (int)Settings.Resolution.Width, (int)Settings.Resolution.Height);
            OpenTK.Graphics.ES20.GL.Scissor(0, 0, (int)Settings.Resolution.Width, (int)Settings.Resolution.Height);

            if (firstFrame)
            {
                firstFrame = false;

                Log.Info("Setting resolution=" + Settings.Resolution + ", surfaceFrame=" + SurfaceRect);
                OpenTK.Graphics.ES20.GL.Viewport(0, 0, (int)Settings.Resolution.Width, (int)Settings.Resolution.Height);
                OpenTK.Graphics.ES20.GL.Scissor(0, 0, (int)Settings.Resolution.Width, (int)Settings.Resolution.Height);

                Log.Info("Checking for advanced shader caps");
                Log.Info("All Extensions "+OpenTK.Graphics.ES20.GL.GetString(OpenTK.Graphics.ES20.All.Extensions));
                // OES_depth_texture in the extension list is the only test for advanced shader
                // support.
                bool sda = OpenTK.Graphics.ES20.GL.GetString(OpenTK.Graphics.ES20.All.Extensions).Contains("OES_depth_texture");
                Settings.SupportsAdvancedShaderFeatures = sda;
                Log.Info("Advanced shaders supported ?"+Settings.SupportsAdvancedShaderFeatures+" depth "+sda);

                string renderer = OpenTK.Graphics.ES20.GL.GetString(OpenTK.Graphics.ES20.All.Renderer).ToLower();
                // A trial mode is probed only when settings are still uncreated. Its result,
                // including the Tegra4 fallback, is written to UseAdvancedShaderFeatures before
                // Settings.Save runs.
                if(Settings.IsUncreated && Settings.SupportsAdvancedShaderFeatures){
                    bool depthBuffer = Settings.DepthBuffer.IsFlagSet(PlatformDepthBuffer.NonLinearZ);
                    int csaaSamples = 0;
                    int aaSamples = 0;
                    
                    // The configured sample count goes to exactly one of the two fields: with CSAA
                    // and 4 samples, csaaSamples is 4 and aaSamples is 0; without CSAA it is the
                    // other way round.
                    if (Settings.AntiAliasing.IsFlagSet(PlatformAntiAliasing.CSAA))
                        csaaSamples = Settings.AntiAliasingSamples;
                    else aaSamples = Settings.AntiAliasingSamples;
                    
                    // The trial mode asks for context version 3 with 8-bit red, green and blue and
                    // no alpha. It only feeds SupportsGraphicsMode and does not replace the
                    // running context.
                    EnhancedGraphicsMode mode = new EnhancedGraphicsMode(
				        GraphicsContextFlags.Embedded,
				        3,
				        new ColorFormat(8, 8, 8, 0),
				        Settings.DepthBufferSize,
				        0,
				        aaSamples,
				        csaaSamples,
				        ColorFormat.Empty,
				        depthBuffer,
				        false);
                    bool supports = ((MonoDroidGraphicsContext)GraphicsContext).SupportsGraphicsMode(mode, Window);
                    
                    if (!supports)
                    {
                        // If EGL reports no matching config, a Tegra 4 device is still treated as
                        // capable.
                        supports = Tegra4Helper.IsTegra4();
                    }

                    Settings.UseAdvancedShaderFeatures = supports;
                    Settings.Save();
                    Log.Info("Advanced shaders activated ?" + Settings.UseAdvancedShaderFeatures);
                }

                // The renderer name was lower-cased above, so this match ignores the driver's
                // casing; the shadow override is applied on each first frame and is not saved
                // here.
                if (renderer.Contains("adreno (tm) 320"))
                {
                    Settings.UseRealtimeShadow = false;
                }
            }
            
            // One application step runs between setting the viewport and presenting the frame.
            MonoDroidApplication.Current.Run();
            SwapBuffers();
        }
#endregion
#endregion
    }
}
