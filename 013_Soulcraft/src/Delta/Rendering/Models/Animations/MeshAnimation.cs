using Delta.ContentSystem.Graphics;
using Delta.ContentSystem.Graphics.Animation;
using Delta.Utilities.Helpers;
using CacheHelper = Delta.Utilities.Helpers.CacheHelper;

namespace Delta.Rendering.Models.Animations
{
    /// <summary>
    /// Wraps ContentSystem animation data loaded by content name. Preserve keeps all members from
    /// being stripped by the Android linker. The shared Cache builds instances through
    /// CreateMeshAnimation and releases them through DisposeMeshAnimation.
    /// </summary>
    [Android.Runtime.Preserve(AllMembers = true)]
    public class MeshAnimation
    {

        #region Cache
        /// <summary>
        /// The instance creation delegate (needed for cache).
        /// </summary>
        static MeshAnimation CreateMeshAnimation(string animationName)
        {
            /// Create a new animation instance
            var result = new MeshAnimation(animationName);

            /// Return instance
            return result;
        }

        /// <summary>
        /// Should perform the following actions:
        /// - Dispose instance.
        /// This static method disposes an instance (needed for cache).
        /// </summary>
        static void DisposeMeshAnimation(MeshAnimation meshAnimation)
        {
            /// Dispose instance
            meshAnimation.Dispose();
        }

        /// <summary>
        /// The shared animation cache
        /// </summary>
        public static CacheHelper.SimpleCache<string, MeshAnimation> Cache = new CacheHelper.SimpleCache<string, MeshAnimation>(CreateMeshAnimation, DisposeMeshAnimation);
        #endregion

        #region Properties
        /// <summary>
        /// Animations name
        /// </summary>
        public string Name { get; private set; }
        /// <summary>
        /// The animation data
        /// </summary>
        public global::Delta.ContentSystem.Graphics.AnimationData AnimationData { get; private set; }
        #endregion  
        
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="MeshAnimation"/> class.
        /// </summary>
        /// <param name="contentName">Name of the content.</param>
        public MeshAnimation(string contentName) : this(new MeshAnimationData(contentName)) { }
        /// <summary>
        /// Initializes a new instance of the <see cref="MeshAnimation"/> class.
        /// </summary>
        /// <param name="setData">The set data.</param>
        public MeshAnimation(MeshAnimationData setData) : this(setData.Name, setData.Animation) { }
        /// <summary>
        /// Initializes a new instance of the <see cref="MeshAnimation"/> class.
        /// </summary>
        /// <param name="setName">Name of the set.</param>
        /// <param name="setAnimationData">The set animation data.</param>
        private MeshAnimation(string setName, global::Delta.ContentSystem.Graphics.AnimationData setAnimationData)
        {
            this.Name = setName;
            // This is ContentSystem.Graphics.AnimationData, not the AnimationData class in this
            // namespace. The global:: qualification keeps the two apart.
            AnimationData = setAnimationData;
        }
        #endregion

        #region Dispose
        /// <summary>
        /// Releases the animation data
        /// </summary>
        public void Dispose()
        {
			// Only drops the reference. The object stays usable, but AnimationData then returns
			// null.
			this.AnimationData = null;
        }
        #endregion
    }
}
