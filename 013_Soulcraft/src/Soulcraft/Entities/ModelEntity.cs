/*
 * Adds a renderable model to the base entity, named by MeshName and created lazily. The model is
 * first built in LoadResources, rebuilt when the mesh name changes after that, and dropped in
 * Unload. Tick advances animations, reports finished ones through OnCompleteAnimation and counts
 * down a temporary blend-color blink. Render draws the model with the inherited draw matrix raised
 * by Height. The mesh name is also saved to XML and registered for preloading.
 */
using Android.Runtime;
using Delta.Rendering.Models;
using Delta.Utilities;
using Delta.Utilities.Datatypes;
using Delta.Rendering.Models.Animations;
using Delta.Utilities.Datatypes.Collisions;
using Delta.Utilities.Xml;
using System;
using System.ComponentModel;
using Delta.Rendering.Basics.Drawing;
using Soulcraft.Engine;
using Soulcraft.Level;
using Delta.Utilities.Helpers.Preloading;
using Delta.Utilities.Helpers;
using Soulcraft.Multiplayer;
using System.IO;
using BralaVan;

namespace Soulcraft.Entities
{
    /// <summary>
    /// Entity that displays a model loaded by its mesh name.
    /// </summary>
    [Preserve(AllMembers = true)]
    public abstract class ModelEntity : BaseEntity
    {
        const string MeshNameProperty = "MeshName";

        string meshName;
        /// <summary>
        /// blinkDuration is reduced by Time.Delta each Tick; defaultBlendColor holds the color
        /// restored when it reaches zero.
        /// </summary>
        float blinkDuration;
        PreciseColor defaultBlendColor;

        [Browsable(false)]
        public bool NoModel { get; set; }

        #region Properties
        /// <summary>
        /// Content name of mesh
        /// </summary>
        [Browsable(false), Category("General"), Description("Content name of mesh")]
        public string MeshName
        {
            get { return meshName; }
            set
            {
                string oldMeshName = meshName;
                meshName = value;

                // Only a real change calls UpdateModel, and with forceLoad false that only
                // replaces an existing model. Before LoadResources nothing is loaded.
                if (!meshName.Equals(oldMeshName))
                {
                    UpdateModel(false);
                }
            }
        }

        [Browsable(false)]
        public BoundingBox BoundingBox
        {
            // Needs a loaded Model; reading it while Model is null throws.
            get { return Model.Mesh.Geometry.Data.BoundingBox; }
        }

        [Browsable(false)]
        public BoundingSphere BoundingSphere
        {
            get { return Model.Mesh.Geometry.Data.BoundingSphere; }
        }

        /// <summary>
        /// Extra Z offset used only while drawing the model; Position and the picking box are not
        /// moved by it.
        /// </summary>
        public float Height;

        [Browsable(false)]
        public Model Model { get; protected set; }
        #endregion
        #region Functions
        public ModelEntity()
            : this("MeshEntity", Vector.Zero, Vector.Zero) { }

        public ModelEntity(string meshName, Vector setPosition)
            : this(meshName, setPosition, Vector.Zero) { }

        public ModelEntity(string meshName, Vector setPosition, Vector setOrientation)
            : base(setPosition, setOrientation)
        {
            NoModel = false;
            // The constructor's mesh name is set first. It is then replaced by the mesh of the
            // default object GameplayValues returns for this type name, if there is one.
            MeshName = meshName;

            #region Get defaultvalues
            ModelEntity defaultValue = GameplayValues.GetDefaultValueObject(this.GetType().Name) as ModelEntity;
            if (defaultValue != null)
            {
                MeshName = defaultValue.MeshName;
            }
            #endregion
        }

        protected virtual void UpdateModel(bool forceLoad)
        {
            // Non-short-circuit or: a reload happens when a model already exists or when forced.
            // The old model is disposed before its replacement is created.
            if (Model != null | forceLoad)
            {
                if (Model != null)
                    Model.Dispose();
                Model = new Model(MeshName);
            }
        }

        public override void Tick()
        {
            base.Tick();

            if (Model != null)
            {
                AnimationData finishedAnimationData = Model.Tick();
                if (finishedAnimationData != null)
                {
                    if (finishedAnimationData.Finished)
                        OnCompleteAnimation(finishedAnimationData);
                }

                // blinkDuration keeps decreasing every Tick, so wasBlinking picks out the single
                // tick where it crosses zero and the color is restored once.
                bool wasBlinking = blinkDuration > 0;
                blinkDuration -= Time.Delta;
                if (wasBlinking && blinkDuration <= 0)
                {
                    Model.BlendColor = defaultBlendColor;
                }           
            }
        }

        public override void Render()
        {
            base.Render();

            if (IsVisible)
            {
                if (Model != null)
                {
                    // temporarily patch up with translation
                    DrawMatrix.Translation.Z += Height;
                    // DrawMatrix is shared with the base class, so the Height offset is removed
                    // right after drawing, leaving the translation as CalculateDrawMatrix set it.
                    Model.Draw(ref DrawMatrix);
                    DrawMatrix.Translation.Z -= Height;
                }
            }
        }

        protected virtual void OnCompleteAnimation(AnimationData finishedAnimationData)
        {
        }

        public virtual void Blink()
        {
            Blink(PreciseColor.White);
        }

        public void Blink(PreciseColor color)
        {
            Blink(color, 0.1f);
        }

        public void Blink(PreciseColor color, float duration)
        {
            if (Model == null)
                return;

            // The color is saved only when no blink is running, so overlapping blinks keep the
            // true default. Blink(red) followed by Blink(white) within 0.1 still restores the
            // pre-red color.
            if (blinkDuration <= 0)
            {
                defaultBlendColor = Model.BlendColor;
            }
            blinkDuration = duration;
            Model.BlendColor = color;
        }

        public override void LoadResources()
        {
            base.LoadResources();

            if (!NoModel)
            {
                // The model is recreated when none exists, its mesh was disposed, or the mesh name
                // no longer matches MeshName.
                if (Model == null || Model.Mesh.IsDisposed || Model.Mesh.Name != MeshName)
                {
                    UpdateModel(true);
                }
            }
        }

        public override void Unload()
        {
            base.Unload();

            // Dropping the reference makes the next LoadResources build a new model.
            Model = null;
        }
        #endregion

        public override void LoadFromXml(XmlNode node, XmlInfo info)
        {
            base.LoadFromXml(node, info);
            if (info.Mode == LoadSaveMode.InstanceMode)
            {
                // Assigning through the property replaces an already loaded model when the name
                // differs.
                MeshName = node.GetAttribute(MeshNameProperty, false);
            }
        }

        public override XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
        {
            XmlNode node = base.SaveToXml(parentNode, info);

            if (info.Mode == LoadSaveMode.InstanceMode)
            {
                node.AddAttribute(MeshNameProperty, MeshName);
            }

            return node;
        }

        public override void GetPreloadData(PreloadData data)
        {
            base.GetPreloadData(data);

            // Empty mesh names and NoModel entities add nothing to preload.
            if (!MeshName.Equals("") && !NoModel)
            {
                data.AddMesh(MeshName);
            }
        }

        public override void WriteToStream(BinaryWriter writer, ReadWriteMode mode)
        {
            base.WriteToStream(writer, mode);
        }

        public override void ReadFromStream(BinaryReader reader, ReadWriteMode mode)
        {
            base.ReadFromStream(reader, mode);
        }
    }
}
