#region Using directives

using BralaVan.Dynamic;
using Delta.Scenes.BaseUI;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Delta.Rendering;

#endregion

namespace Delta.Scenes
{
    /// <summary>
    ///   Class for managing all scenes including the calling of the update, drawing and input functions.
    /// </summary>
    internal class SceneManager : DynamicModule
    {
        /// <summary>
        ///   The single scene manager instance.
        /// </summary>
        private static SceneManager instance;

        /// <summary>
        ///   Gets the single scene manager instance, creating it on first use.
        /// </summary>
        /// <value> The instance. </value>
        public static SceneManager Instance
        {
            get
            {
                // Created lazily on the first read of Instance and kept from then on, since
                // nothing else assigns the field.
                if (instance == null)
                    instance = new SceneManager();

                return instance;
            }
        }

        /// <summary>
        ///   Gets and sets all solid scenes which are located at the beginning of the stack.
        /// </summary>
        internal StackList<Scene> solidScenes = new StackList<Scene>();

        /// <summary>
        ///   Initializes a new instance of the <see cref="SceneManager" /> class.
        /// </summary>
        private SceneManager() : base("SceneManager", typeof(MaterialManager))
        {
        }

        /// <summary>
        ///   Runs the topmost solid scene.
        /// </summary>
        public override void Run()
        {
            // Only the topmost solid scene runs on each call. With no solid scenes, nothing
            // happens.
            if (solidScenes.Count > 0)
                solidScenes.TopMost.Run();
        }
    }
}
