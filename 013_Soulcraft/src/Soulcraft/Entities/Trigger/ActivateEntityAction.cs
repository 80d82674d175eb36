/*
 * Lets a trigger switch a set of other entities on, or flip their active state, each time it
 * fires, and draws a white line from the trigger to each target. The entity list is created lazily
 * by its getter, so readers never see null. XML load and save handle the toggle flag at once but
 * pass the reference list through callbacks registered with AddFinishedCallback, so the list is
 * filled or written only when those callbacks run. Binary streams carry the flag and list only in
 * Full mode, written and read in the same order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Delta.Utilities.Datatypes;
using Delta.Utilities;
using Soulcraft.Helpers;
using Soulcraft.Multiplayer;
using Delta.Rendering.Basics.Drawing;
using Soulcraft.Entities.Units;
using Soulcraft.Engine;
using Soulcraft.Level;
using System.Collections;
using System.IO;

namespace Soulcraft.Entities.Trigger
{
    [Android.Runtime.Preserve(AllMembers = true)]
    public class ActivateEntityAction : TriggerAction
    {
        #region Constructor

        /// <summary>
        /// Chains with a zero position, a null list and toggling off; the null list is replaced by
        /// an empty list the first time EntityList is read.
        /// </summary>
        public ActivateEntityAction()
            : this(Vector.Zero, null, false)
        {
        }

        public ActivateEntityAction(Vector position, List<BaseEntity> entityList, bool toggleTrigger)
            : base(position)
        {
            // The list is stored as given, not copied, so later changes the caller makes to it
            // affect which entities this action switches.
            EntityList = entityList;
            ToggleEntity = toggleTrigger;
        }

        #endregion
        #region Properties

        [Browsable(true), Category("Trigger Action"), Description("List of entities which will be switched")]
        public IList<BaseEntity> EntityList
        {
            get
            {
                // Lazy creation covers both the parameterless constructor and a null assigned
                // through the setter.
                if (entityList == null)
                {
                    entityList = new List<BaseEntity>();
                }
                return entityList;
            }
            set
            {
                entityList = value;
            }
        }

        [Browsable(true), Category("Trigger Action"), Description("If target entities are toggled, or just switched on")]
        public bool ToggleEntity { get; set; }

        #endregion
        #region Methods

        /// <summary>
        /// Targets change only when the base Execute returns true, but this method returns true in
        /// every case. With ToggleEntity on, an active target becomes inactive and an inactive one
        /// active; with it off, both end up active.
        /// </summary>
        public override bool Execute(SoulcraftLevel level, bool direct)
        {
            if (base.Execute(level, direct))
            {
                foreach (BaseEntity entity in EntityList)
                {
                    if (ToggleEntity)
                        entity.IsActive = !entity.IsActive;
                    else
                        entity.IsActive = true;
                }
            }
            return true;
        }

        public override void Render()
        {
            base.Render();
            foreach (BaseEntity entity in EntityList)
            {
                // One line per target, so an empty list draws nothing beyond the base rendering.
                Line.Draw(Position, entity.Position, Color.White);
            }
        }

        public override void LoadFromXml(Delta.Utilities.Xml.XmlNode node, Delta.Utilities.Xml.XmlInfo info)
        {
            base.LoadFromXml(node, info);
            // bool.Parse throws on any text other than true or false in any letter case, so a
            // malformed attribute makes the load fail.
            ToggleEntity = bool.Parse(node.GetAttribute(ToggleEntityProperty, false));
            // EntityList keeps its previous contents until this callback runs; for a freshly built
            // action that is an empty list.
            info.AddFinishedCallback(delegate(Delta.Utilities.Xml.XmlInfo finishedInfo)
            {
                EntityList = finishedInfo.ReferenceListFromXml<BaseEntity>(node, EntityListProperty);
            });
        }

        public override Delta.Utilities.Xml.XmlNode SaveToXml(Delta.Utilities.Xml.XmlNode parentNode, Delta.Utilities.Xml.XmlInfo info)
        {
            Delta.Utilities.Xml.XmlNode node = base.SaveToXml(parentNode, info);
            node.AddAttribute(ToggleEntityProperty, ToggleEntity.ToString());
            // Written in a finished callback, mirroring how LoadFromXml reads the list.
            info.AddFinishedCallback(delegate(Delta.Utilities.Xml.XmlInfo finishedInfo)
            {
                finishedInfo.ReferenceListToXml(node, EntityListProperty, EntityList);
            });
            return node;
        }

        public override void WriteToStream(BinaryWriter writer, ReadWriteMode mode)
        {
            base.WriteToStream(writer, mode);
            // Other modes write neither field; ReadFromStream checks the same mode, so both sides
            // stay in step.
            if (mode == ReadWriteMode.Full)
            {
                writer.Write(ToggleEntity);
                Soulcraft.Helpers.ObjectHelper.ReferenceListToStream(writer, mode, EntityList);
            }
        }

        public override void ReadFromStream(BinaryReader reader, ReadWriteMode mode)
        {
            base.ReadFromStream(reader, mode);
            if (mode == ReadWriteMode.Full)
            {
                // Read in the same order WriteToStream writes them: flag first, then the reference
                // list.
                ToggleEntity = reader.ReadBoolean();
                Soulcraft.Helpers.ObjectHelper.ReferenceListFromStream(reader, mode, delegate(IList<BaseEntity> networkObjectList)
                {
                    EntityList = networkObjectList;
                });
            }
        }

        #endregion        

        #region Constants

        /// <summary>
        /// Attribute names shared by LoadFromXml and SaveToXml; changing one makes existing saved
        /// data unreadable for that field.
        /// </summary>
        private string EntityListProperty = "EntityList";
        private string ToggleEntityProperty = "ToggleEntity";

        #endregion
        #region Local Variables

        private IList<BaseEntity> entityList;

        #endregion
    }
}
