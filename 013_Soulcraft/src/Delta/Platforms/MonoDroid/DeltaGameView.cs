/*
 * Hosts an Android surface-backed game view that builds an OpenGL ES 2.0 context when its surface
 * appears and draws frames on a separate background thread. The surface holder callbacks drive the
 * lifecycle. SurfaceCreated marks the surface present and builds the context, SurfaceChanged
 * records the size and aspect ratio, and SurfaceDestroyed stops the loop, waits for the thread and
 * disposes the context. Run detaches the context from the calling thread before starting the
 * render thread. The context is also stored in Engine.Application.GraphicsContext, which is
 * cleared when the context is disposed.
 */
using System;
using Android.Content;
using Android.Views;
using Android.Util;
using OpenTK.Graphics;
using Android.Runtime;
using OpenTK;
using Android.Graphics;
using Delta.Platforms.MonoDroid;
using Java.Lang;
using Thread = System.Threading.Thread;
using OpenTK.Platform.Android;
using OpenTK.Platform;
using Delta.Utilities.Helpers;
using Engine = BralaVan;

namespace Delta.Platforms.MonoDroid
{
    [Preserve(AllMembers = true)]
    public class DeltaGameView : GameViewBase, ISurfaceHolderCallback
    {
        private EnhancedGraphicsMode graphicsMode;
        /// <summary>
        /// Written on the UI thread by SurfaceDestroyed and read in the render loop, so volatile
        /// makes the loop see the change and exit.
        /// </summary>
        private volatile bool keepRunning;
        private Thread renderThread;

        public Rect SurfaceRect { get; protected set; }
        public virtual IWindowInfo Window { get; protected set; }
        /// <summary>
        /// Gets a value indicating whether this instance has surface.
        /// </summary>
        public bool HasSurface { get; private set; }

        public DeltaGameView(Context context, EnhancedGraphicsMode graphicsMode)
            : base(context)
        {
            this.graphicsMode = graphicsMode;
            // Registers this view for the created, changed and destroyed callbacks that drive the
            // whole lifecycle.
            this.Holder.AddCallback(this);
            this.Holder.SetType(SurfaceType.Gpu);
            destroyFrameBufferOnCreate = false;
        }

        bool destroyFrameBufferOnCreate;

        protected override void CreateFrameBuffer()
        {
            // Does nothing if a context already exists, so a repeated SurfaceCreated keeps the
            // existing context.
            if (GraphicsContext == null)
            {
                Window = new SurfaceWindow(this.Holder);

                if (graphicsMode.ContextVersion == 1)
                    throw new NotImplementedException("OpenGL ES11 currently not supported");

                if (graphicsMode.ContextVersion == 2)
                {
                    IGraphicsContext context = new MonoDroidGraphicsContext(graphicsMode, Window, null);
                    context.MakeCurrent(Window);
                    ((IGraphicsContextInternal)context).LoadAll();
                    GraphicsContext = context;
                    Engine.Application.GraphicsContext = GraphicsContext;
                    // The new context shares no objects with earlier ones, because null is passed
                    // as the shared context, so the engine is told to reset.
                    Engine.Application.NeedDeviceReset = true;
                }
                else
                    throw new NotImplementedException("Currently only OpenGL ES20 supported");
            }
        }

        internal virtual void DestroyFrameBuffer()
        {
            if (GraphicsContext != null)
            {
                GraphicsContext.Dispose();
                // Nulling both references makes a second call do nothing.
                GraphicsContext = null;
                Engine.Application.GraphicsContext = null;
            }
        }

        public override void MakeCurrent()
        {
            if (GraphicsContext != null)
            {
                GraphicsContext.MakeCurrent(Window);
            }
        }

        public override void Run(double updateRate)
        {
            // Callers must use the parameterless Run.
            throw new NotImplementedException("Call Run() instead");
        }

        public override void Run()
        {
            keepRunning = true;
            if (GraphicsContext != null)
                GraphicsContext.MakeCurrent(null);

            renderThread = new Thread(() =>
            {
                while (keepRunning)
                {
                    // Frames are drawn only while a surface exists, and the loop ends once
                    // keepRunning becomes false.
                    if (HasSurface)
                        OnRenderFrame(null);
                }

                // Releases the context before the thread ends, so DestroyFrameBuffer can dispose
                // it after the Join in SurfaceDestroyed.
                if (GraphicsContext != null)
                    GraphicsContext.MakeCurrent(null);

            });
            renderThread.Name = "RenderThread";
            renderThread.Start();
        }

        public override void SwapBuffers()
        {
            if (GraphicsContext != null)
            {
                GraphicsContext.SwapBuffers();
            }
        }

        /// <summary>
        /// Occurs when [surface changed].
        /// </summary>
        public void SurfaceChanged(ISurfaceHolder holder, global::Android.Graphics.Format format, int width, int height)
        {
            var w1 = holder.SurfaceFrame.Width();
            var h1 = holder.SurfaceFrame.Height();

            // Size comes from the callback arguments, not from SurfaceFrame.
            Width = width;
            Height = height;

            SurfaceRect = holder.SurfaceFrame;
            OnResize(EventArgs.Empty);

            Engine.Screen.CalculateAspectRatio(width, height);
        }
        /// <summary>
        /// Occurs when [surface created].
        /// </summary>
        /// <param name="holder">The holder.</param>
        public void SurfaceCreated(ISurfaceHolder holder)
        {
            HasSurface = true;
            SurfaceRect = holder.SurfaceFrame;

            if (destroyFrameBufferOnCreate)
                DestroyFrameBuffer();
            CreateFrameBuffer();
            // OnLoad runs only after CreateFrameBuffer, so load handlers see a context.
            OnLoad(EventArgs.Empty);
        }
        /// <summary>
        /// Occurs when [surface destroyed].
        /// </summary>
        public void SurfaceDestroyed(ISurfaceHolder holder)
        {
            
            FileHelper.Dispose();
            HasSurface = false;
            // Both flags are cleared before Join so the loop stops. Join comes before
            // DestroyFrameBuffer so the context is not disposed while the render thread may still
            // be using it.
            keepRunning = false;
            renderThread.Join();
            DestroyFrameBuffer();

            destroyFrameBufferOnCreate = false;
        }
    }
}
