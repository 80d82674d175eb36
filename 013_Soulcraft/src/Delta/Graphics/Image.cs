/*
 * Defines the abstract base for image content, which takes its UV, inner draw area, blend mode,
 * filtering and animation settings from the loaded content data. The static Create caches one
 * instance per name: it looks the name up under a lock and builds a new image through Factory only
 * on a miss. The constructor copies the geometry and decides whether mipmaps are used. Dispose
 * releases the native data and clears the cached data.
 */
using Delta.ContentSystem;
using BralaVan.Dynamic;
using BralaVan.Dynamic.Attributes;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Datatypes.Graphics;
using Delta.Utilities.Helpers;
using System.Collections.Generic;

namespace Delta.Graphics
{
    [Require(typeof(Graphic))]
    [Setting(SettingItems.GraphicModule, true)]
    public abstract class Image : Content
    {
        /// <summary>
        /// Copied from the content data in the constructor, and copied again whenever UpdateData
        /// runs.
        /// </summary>
        public Rectangle uv;

        /// <summary>
        /// Compared with Rectangle.One in the constructor to set useInnerDrawArea.
        /// </summary>
        public Rectangle innerDrawArea;

        public bool useInnerDrawArea;

        public abstract void MakeSureIsLoaded();

        public abstract bool HasSameAtlasImage(Image other);

        private static object lockObject = new object();

        /// <summary>
        /// Holds each image made by Create, keyed by the name it was requested with.
        /// </summary>
        public static Dictionary<string, Image> AllImages = new Dictionary<string, Image>();

        public static Dictionary<string, object> AllImageHandles = new Dictionary<string, object>();

        public virtual Size PixelSize => data.PixelSize;

        public BlendMode BlendMode => data.BlendMode;

        public bool UseFiltering => data.UseFiltering;

        public float AnimationSpeed => data.AnimationSpeed;

        public int[] AnimationIndicesAndMs => data.AnimationIndicesAndMs;

        public int SkipMipLevels { get; private set; }

        public bool UsesMipmaps { get; protected set; }

        internal static Image Create(string imageName)
        {
            Image image = null;
            // The lookup and the insert share one lock, so callers asking for the same name get
            // the same instance and Add never meets a duplicate key.
            lock (lockObject)
            {
                if (AllImages.TryGetValue(imageName, out image))
                {
                    return image;
                }
                image = Factory.Create<Image>(imageName);
                AllImages.Add(imageName, image);
            }
            return image;
        }

        public Image(string setImageName)
            : base(setImageName, ContentType.Image, false)
        {
            uv = data.UV;
            innerDrawArea = data.InnerDrawArea;
            // An inner draw area equal to Rectangle.One gives false; any other rectangle gives
            // true.
            useInnerDrawArea = innerDrawArea != Rectangle.One;
            UsesMipmaps = true;
            SkipMipLevels = ContentManager.SkipMipLevels;
            string text = data.LocalFilePath;
            // These are case-sensitive substring checks on the local path; a path containing
            // "Fonts/", "_UI_" or "Shaders/" turns mipmaps off.
            if (text.Contains("Fonts/"))
            {
                UsesMipmaps = false;
            }
            if (text.Contains("_UI_") || text.Contains("Shaders/"))
            {
                UsesMipmaps = false;
            }
        }

        public override void Dispose()
        {
            base.Dispose();
            DisposeData(data);
            CachedData = null;
        }

        /// <summary>
        /// Only uv is refreshed here; innerDrawArea and useInnerDrawArea keep their constructor
        /// values.
        /// </summary>
        protected override void UpdateData(object nativeData)
        {
            uv = data.UV;
        }

        public override string ToString()
        {
            return StringHelper.GetClassName(GetType()) + " Name=" + Name + ", PixelSize=" + PixelSize.ToString() + ", BlendMode=" + BlendMode.ToString() + ", UV=" + uv.ToString();
        }
    }
}
