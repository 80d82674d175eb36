/*
 * Defines an abstract image used as a render target, with its size, depth and shadow flags given
 * at creation rather than read from content. Create gives each target a numbered name, builds it
 * through Factory and adds it to a shared static list under a lock. Subclasses supply rendering,
 * texture disposal, invalidation and file output, and disposing the data goes through
 * DisposeTexture.
 */
using Delta.ContentSystem;
using BralaVan.Dynamic;
using BralaVan.Dynamic.Attributes;
using Delta.Utilities.Datatypes;
using System.Collections.Generic;

namespace Delta.Graphics
{
    [Require(typeof(Graphic))]
    [Setting(SettingItems.GraphicModule, true)]
    public abstract class RenderToTexture : Image
    {
        private static object lockObject = new object();

        public static List<RenderToTexture> AllRenderToTextures = new List<RenderToTexture>();

        internal static RunDelegate RenderingHook;

        private static int number = 0;

        protected Size size;

        public abstract void Render(RunDelegate renderDelegate);

        public abstract void DisposeTexture();

        public abstract void Invalidate();

        public abstract void WriteToFile();

        public static RenderToTexture Create(Size setSize, bool setHasDepthTexture, bool setIsShadowProjected, bool setIsDepthOnly)
        {
            // The counter is raised before the name is built, so the first call is named
            // "RenderToTexture1" and the constructor turns it into "<RenderToTexture1>".
            number++;
            RenderToTexture renderToTexture = Factory.Create<RenderToTexture>("RenderToTexture" + number, setSize, setHasDepthTexture, setIsShadowProjected, setIsDepthOnly);
            // Only the list insert is inside the lock.
            lock (lockObject)
            {
                AllRenderToTextures.Add(renderToTexture);
            }
            return renderToTexture;
        }

        /// <summary>
        /// Returns the size given at creation instead of the content data's pixel size.
        /// </summary>
        public override Size PixelSize => size;

        public bool isDepthOnly { get; set; }

        public bool HasDepthTexture { get; protected set; }

        public bool IsShadowProjected { get; protected set; }

        /// <summary>
        /// setIsDepthTexture sets HasDepthTexture.
        /// </summary>
        public RenderToTexture(string setTextureName, Size setSize, bool setIsDepthTexture, bool setIsShadowProjected, bool setIsDepthOnly)
            : base("<"+ setTextureName + ">")
        {
            // The uv copied by the base constructor is flipped here when the graphics module needs
            // Y flipping.
            if (Graphic.NeedsYFlip)
            {
                uv.YFlipped = true;
            }
            size = setSize;
            HasDepthTexture = setIsDepthTexture;
            isDepthOnly = setIsDepthOnly;
            IsShadowProjected = setIsShadowProjected;
        }

        /// <summary>
        /// Image.Dispose calls this, so disposing a render target frees its texture through
        /// DisposeTexture.
        /// </summary>
        protected override void DisposeData(object nativeData)
        {
            DisposeTexture();
        }
    }
}
