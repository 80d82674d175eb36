/*
 * Shows a named particle effect at the entity's position. Setting EffectName rebuilds the effect
 * through ReLoadEffect, which keeps a running effect running. Tick reactivates or stops the effect
 * to match the entity's IsActive flag. Render mirrors the level's pause state onto the effect,
 * applies the negated Orientation and runs the effect each frame. Only the effect name is stored
 * in XML and in the binary stream.
 */
using System;
using System.ComponentModel;
using System.IO;
using Android.Runtime;
using BralaVan;
using Delta.Rendering;
using Delta.Rendering.Cameras;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Soulcraft.Effects;
using Soulcraft.Engine;
using Delta.Utilities.Xml;
using Soulcraft.Multiplayer;

namespace Soulcraft.Entities.Environment
{
    [Preserve(AllMembers=true)]
    public class EffectEntity : BaseEntity
    {
        #region Properties

        /// <summary>
        /// Name of the XML attribute that holds the effect name.
        /// </summary>
        const string EffectNameProperty = "EffectName";

        private bool effectNameChanged;
        private string effectName;

        [Description("Content name of effect")]
        [Category("Effect")]
        public string EffectName
        {
            get { return effectName; }

            set
            {
                // Every assignment reloads, even when the same name is set again.
                effectName = value;
                ReLoadEffect();
            }
        }

        public override Vector Position
        {
            get
            {
                return base.Position;
            }

            set
            {
                base.Position = value;
                // Moving an existing effect deactivates it and then activates it again at the new
                // position.
                if (effect != null)
                {
                    effect.Deactivate();
                    EditorEffect.Activate(effect, value);
                }
            }
        }

        [Browsable(false)]
        public EditorEffect effect { get; set; }

        #endregion

        #region Construct
        public EffectEntity()
            : this("", Vector.Zero)
        {
        }

        public EffectEntity(string effectName, Vector position)
            : base(position)
        {
            // This assignment goes through the setter, so a non-empty name builds the effect right
            // away; the parameterless constructor passes an empty name and leaves effect null.
            EffectName = effectName;
            IsActive = true;

            Sync = SyncMode.OnlyCreate;
        }
        #endregion

        #region Destruct
        #endregion

        #region Updating
        public override void GetPreloadData(PreloadData data)
        {
            base.GetPreloadData(data);
            // Registers the effect name for preloading.
            data.AddEffect(effectName, 5);
        }

        public override void Tick()
        {
            // An active entity whose effect has stopped gets the effect activated again at its
            // position, so the effect restarts over and over; an inactive entity only has its
            // emitters stopped.
            if (effect != null && IsActive && effect.Effect.IsActive == false)
            {
                EditorEffect.Activate(effect, Position);
            }
            else if (effect != null && IsActive == false && effect.Effect.IsActive == true)
            {
                effect.Effect.StopEmitters();
            }
        }

        public override void Render()
        {
            base.Render();

            if (effect != null && IsActive == true)
            {
                // Copies the level's pause state onto the effect only when the two differ.
                if (ParentLevel.IsPaused == true && effect.Effect.IsPaused == false)
                {
                    effect.Effect.IsPaused = true;
                }
                else if (ParentLevel.IsPaused == false && effect.Effect.IsPaused == true)
                {
                    effect.Effect.IsPaused = false;
                }

                // The effect's rotation is the negated orientation of the entity.
                effect.Effect.Rotation = -Orientation;
                effect.Effect.Run();
            }
        }

        public void ReLoadEffect()
        {
            // An empty name leaves any existing effect as it is.
            if (EffectName != "")
            {
                // Records whether the old effect was running, so that the new one is activated at
                // Position only in that case.
                bool isActive = effect != null && effect.Effect.IsActive;
                if (isActive)
                {
                    effect.Deactivate();
                }

                effect = new EditorEffect(EffectName, false);

                effect.Effect.IsManaged = false;

                if (isActive)
                {
                    EditorEffect.Activate(effect, Position);
                }
            }

            effectNameChanged = false;
        }
        #endregion

        #region Resource Management

        public override void LoadResources()
        {
            base.LoadResources();

            // The effect is built here only if none exists yet.
            if (effect == null)
                ReLoadEffect();
        }
        #endregion

        #region Platform Dependent Code

        public override void LoadFromXml(XmlNode node, XmlInfo info)
        {
            base.LoadFromXml(node, info);

            // Goes through the property setter, so the effect is rebuilt straight from the loaded
            // name.
            EffectName = node.GetAttribute(EffectNameProperty, false);
        }

        public override XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
        {
            XmlNode node = base.SaveToXml(parentNode, info);

            node.AddAttribute(EffectNameProperty, EffectName);

            return node;
        }
        #endregion

        #region I/O
        public override void WriteToStream(BinaryWriter writer, ReadWriteMode mode)
        {
            base.WriteToStream(writer, mode);

            if (mode == ReadWriteMode.Full)
            {
                writer.Write(EffectName);
            }
        }

        public override void ReadFromStream(BinaryReader reader, ReadWriteMode mode)
        {
            base.ReadFromStream(reader, mode);

            if (mode == ReadWriteMode.Full)
            {
                // Writes the field directly, so the effect is not rebuilt here; LoadResources
                // builds it only when effect is still null.
                effectName = reader.ReadString();
            }
        }
        #endregion
    }
}
