#region Using directives

using System.IO;
using Delta.Utilities.Helpers;

#endregion

namespace Delta.Scenes
{
    /// <summary>
    ///   A scene is one screen of the application. Solid scenes are stacked in the scene manager
    ///   and only the topmost one runs; overlay scenes run on top of the solid scene that was
    ///   topmost when they were opened.
    /// </summary>
    public abstract class Scene
    {
        #region Fields

        /// <summary>
        ///   Version number of the saved scene data.
        /// </summary>
        private const int VersionNumber = 1;

        /// <summary>
        ///   The overlay scenes that run on top of this scene.
        /// </summary>
        private readonly StackList<Scene> overlayScenes;

        /// <summary>
        ///   The solid scene this overlay scene was opened on.
        /// </summary>
        private Scene ownerScene;

        #endregion Fields

        #region Properties

        /// <summary>
        ///   Gets the name of the scene.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        ///   Gets whether this scene runs on top of a solid scene.
        /// </summary>
        public bool IsOverlayScene { get; private set; }

        /// <summary>
        ///   Gets whether the scene is open.
        /// </summary>
        public bool IsOpen { get; private set; }

        /// <summary>
        ///   Gets and sets whether the scene takes input. Opening activates it, closing deactivates it.
        /// </summary>
        public bool IsActive { get; set; }

        /// <summary>
        ///   Gets the overlay scenes currently open on this scene, the topmost last.
        /// </summary>
        public Scene[] OverlayScenes
        {
            get { return overlayScenes.ToArray(); }
        }

        #endregion Properties

        #region Constructors

        protected Scene(string sceneName, bool setIsOverlayScene)
        {
            Name = sceneName;
            IsOverlayScene = setIsOverlayScene;
            overlayScenes = new StackList<Scene>();
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        ///   Opens the scene: a solid scene goes on top of the scene stack, an overlay scene on top of
        ///   the topmost solid scene.
        /// </summary>
        public virtual void Open()
        {
            if (IsOpen)
            {
                return;
            }

            StackList<Scene> solidScenes = SceneManager.Instance.solidScenes;
            if (IsOverlayScene)
            {
                if (solidScenes.Count == 0)
                {
                    Log.Warning("The overlay scene '" + Name + "' can't be opened without a solid scene.");
                    return;
                }
                ownerScene = solidScenes.TopMost;
                ownerScene.overlayScenes.Push(this);
            }
            else
            {
                if (solidScenes.Count > 0)
                {
                    solidScenes.TopMost.Deactivate();
                }
                solidScenes.Push(this);
            }

            IsOpen = true;
            Activate();
        }

        /// <summary>
        ///   Closes the scene and its overlays; the solid scene below becomes active again.
        /// </summary>
        public virtual void Close()
        {
            if (!IsOpen)
            {
                return;
            }

            foreach (Scene overlay in overlayScenes.ToArray())
            {
                overlay.Close();
            }

            Deactivate();
            IsOpen = false;

            if (IsOverlayScene)
            {
                ownerScene.overlayScenes.Remove(this);
                ownerScene = null;
            }
            else
            {
                StackList<Scene> solidScenes = SceneManager.Instance.solidScenes;
                bool wasTopMost = solidScenes.Count > 0 && solidScenes.TopMost == this;
                solidScenes.Remove(this);
                if (wasTopMost && solidScenes.Count > 0)
                {
                    solidScenes.TopMost.Activate();
                }
            }
        }

        /// <summary>
        ///   Closes the scene and releases what it holds.
        /// </summary>
        public virtual void Dispose()
        {
            Close();
        }

        /// <summary>
        ///   Updates and draws the scene, then its overlay scenes.
        /// </summary>
        internal void Run()
        {
            Update();
            Draw();

            foreach (Scene overlay in overlayScenes.ToArray())
            {
                overlay.Run();
            }
        }

        /// <summary>
        ///   Updates the scene once per frame.
        /// </summary>
        protected virtual void Update()
        {
        }

        /// <summary>
        ///   Draws the scene once per frame.
        /// </summary>
        protected virtual void Draw()
        {
        }

        /// <summary>
        ///   Called when the scene starts taking input.
        /// </summary>
        protected virtual void OnActivated()
        {
        }

        /// <summary>
        ///   Called when the scene stops taking input.
        /// </summary>
        protected virtual void OnDeactivated()
        {
        }

        private void Activate()
        {
            if (!IsActive)
            {
                IsActive = true;
                OnActivated();
            }
        }

        private void Deactivate()
        {
            if (IsActive)
            {
                IsActive = false;
                OnDeactivated();
            }
        }

        /// <summary>
        ///   Writes the scene data; derived scenes append their own data after it.
        /// </summary>
        protected internal virtual void SaveData(BinaryWriter dataWriter)
        {
            dataWriter.Write(VersionNumber);
            dataWriter.Write(Name);
            dataWriter.Write(IsOverlayScene);
        }

        /// <summary>
        ///   Reads the data SaveData wrote.
        /// </summary>
        protected virtual void LoadData(BinaryReader dataReader)
        {
            int versionNumber = dataReader.ReadInt32();
            switch (versionNumber)
            {
                case VersionNumber:
                    Name = dataReader.ReadString();
                    IsOverlayScene = dataReader.ReadBoolean();
                    break;
                default:
                    Log.WarnInvalidVersion(GetType().Name, versionNumber, VersionNumber);
                    break;
            }
        }

        public override string ToString()
        {
            return GetType().Name + "(" + Name + ")";
        }

        #endregion Methods
    }
}
