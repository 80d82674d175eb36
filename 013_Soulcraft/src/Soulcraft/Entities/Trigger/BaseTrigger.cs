/*
 * Base for level entities that run a TriggerAction once their condition is met, then disarm or
 * remove themselves. Subclasses decide when to call Activate. Activate asks the action to prepare
 * execution in the parent level, clears IsActive and removes the trigger unless IsMultiUse is set.
 * The attached action is kept in step with the trigger: it receives the trigger's parent level
 * whenever either one is assigned, and it is placed beside the trigger when set outside of
 * loading. It is also drawn with a connecting line and joins picking. The action and the multi-use
 * flag are saved to XML and, in Full mode, to the binary stream.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using Delta.ContentSystem.Graphics;
using Delta.Rendering.Basics.Drawing;
using Delta.Rendering.Models;
using Delta.Utilities.Xml;
using Soulcraft.Engine;
using Soulcraft.Helpers;
using Soulcraft.Level;
using Soulcraft.Multiplayer;
using IxbeRio;

namespace Soulcraft.Entities.Trigger
{
    [Android.Runtime.Preserve(AllMembers = true)]
    public abstract class BaseTrigger : BaseEntity, IReferenceValueSupplier
    {
        private static Mesh triggerMesh;

        /// <summary>
        /// Unit box mesh created lazily on the first get and shared by every trigger through the
        /// static field.
        /// </summary>
        private static Mesh TriggerMesh
        {
            get { return triggerMesh ?? (triggerMesh = Mesh.CreateBox("TriggerBox", 1f, 1f, 1f, new MaterialData())); }
            set { triggerMesh = value; }
        }

        private TriggerAction action;

        [Browsable(false)]
        public override SoulcraftLevel ParentLevel
        {
            get { return base.ParentLevel; }
            set
            {
                base.ParentLevel = value;
                // Passes the new level on to the action, so an action assigned before the trigger
                // joined a level does not keep a stale or null level.
                if (action != null) action.ParentLevel = ParentLevel;
            }
        }

        [Browsable(true), Category("Trigger"), Description("If this trigger will stay after activation or be removed")]
        public bool IsMultiUse { get; set; }

        [Browsable(true), Category("Trigger"), Description("Action which will be executed when trigger is activated")]
        public TriggerAction Action
        {
            get { return action; }
            set
            {
                action = value;
                if (action != null)
                {
                    action.ParentLevel = ParentLevel;
                    // An action loaded from XML keeps its saved position; any other new action is
                    // placed one unit along X and Y from the trigger, e.g. a trigger at (3,4,0)
                    // puts it at (4,5,0).
                    if (!currentlyLoading)
                    {
                        action.Position = Position + Delta.Utilities.Datatypes.Vector.UnitX + Delta.Utilities.Datatypes.Vector.UnitY;
                    }
                }
            }
        }

        public override bool IsVisible
        {
            // Shown only when debug rendering is on and the trigger is not hidden; the setter
            // ignores assignments, so visibility can't be forced.
            get { return Setup.RenderDebug && !IsHidden; }
            set { }
        }

        private const string IsMultiUseProperty = "IsMultiUse";

        public BaseTrigger() : this(Delta.Utilities.Datatypes.Vector.Zero, null)
        {
        }

        public BaseTrigger(Delta.Utilities.Datatypes.Vector position, TriggerAction action) : base(position)
        {
            // Gives the trigger a one-unit picking box, which Render outlines.
            pickingBoxSize = Delta.Utilities.Datatypes.Vector.One;
            // Assigned through the property so the action gets the level and, since
            // currentlyLoading is false here, is moved next to the given position.
            Action = action;
            IsActive = true;
            Sync = SyncMode.OnlyCreate;
        }

        public virtual List<object> GetReferenceList(string propertyName)
        {
            // Returns an empty list, so no property offers reference values unless a subclass
            // overrides this.
            return new List<object>();
        }

        public override bool ForEachPickable(PickableDelegate pickableDelegate)
        {
            // Stops as soon as the base reports false. Otherwise the action's pickables are
            // offered after the trigger's own, and a missing action counts as success.
            if (!base.ForEachPickable(pickableDelegate))
            {
                return false;
            }

            return Action == null || Action.ForEachPickable(pickableDelegate);
        }

        public void Activate()
        {
            if (Action != null)
            {
                Action.PrepareExecute(ParentLevel);
            }

            // Cleared for multi-use triggers too, so subclasses that check IsActive stop firing.
            IsActive = false;

            if (!IsMultiUse)
            {
                // Single-use triggers leave the level; this needs ParentLevel to be set when
                // Activate is called.
                ParentLevel.Remove(this);
            }
        }

        public override void Render()
        {
            // A null VisibleDebugTypes draws every trigger type; otherwise only the listed types
            // are drawn.
            if (VisibleDebugTypes != null && !VisibleDebugTypes.Contains(GetType()))
            {
                return;
            }

            if (!IsVisible) return;

            base.Render();

            // Yellow while armed, grey once fired.
            Box.DrawOutline(pickingBox.Min, pickingBox.Max, IsActive ? Delta.Utilities.Datatypes.Color.Yellow : Delta.Utilities.Datatypes.Color.Grey);

            if (Action != null)
            {
                Line.Draw(Position, Action.Position, Delta.Utilities.Datatypes.Color.White);
                Action.Render();
            }
        }

        public override void LoadFromXml(XmlNode node, XmlInfo info)
        {
            base.LoadFromXml(node, info);

            IsMultiUse = bool.Parse(node.GetAttribute(IsMultiUseProperty, false));

            XmlNode child = node.GetChild("TriggerAction", false);

            if (child != null)
            {
                // Set around the assignment so the Action setter keeps the position loaded with
                // the action instead of moving it next to the trigger.
                currentlyLoading = true;

                Action = info.LoadFromXml<TriggerAction>(child);

                currentlyLoading = false;
            }
        }

        protected bool currentlyLoading;

        public override XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
        {
            XmlNode ret = base.SaveToXml(parentNode, info);

            ret.AddAttribute(IsMultiUseProperty, IsMultiUse.ToString());

            if (Action != null)
            {
                // Written as a child of the trigger's node, where LoadFromXml looks for a
                // "TriggerAction" child.
                Action.SaveToXml(ret, info);
            }

            return ret;
        }

        public override void GetPreloadData(PreloadData data)
        {
            base.GetPreloadData(data);
        }

        public override void WriteToStream(BinaryWriter writer, ReadWriteMode mode)
        {
            base.WriteToStream(writer, mode);

            if (mode != ReadWriteMode.Full) return;

            // The optional action is wrapped in a list of zero or one elements, so "no action"
            // round-trips as an empty list and ReadFromStream takes the first element.
            IList<TriggerAction> actions = new List<TriggerAction>();

            if (Action != null)
            {
                actions.Add(Action);
            }

            ObjectHelper.ListToStream(writer, mode, actions);
        }

        public override void ReadFromStream(BinaryReader reader, ReadWriteMode mode)
        {
            base.ReadFromStream(reader, mode);

            if (mode != ReadWriteMode.Full) return;

            IList<TriggerAction> actions = ObjectHelper.ListFromStream<TriggerAction>(reader, mode);

            // An empty list leaves Action as it was. The setter runs with currentlyLoading false,
            // so a streamed action is placed again one unit along X and Y from the trigger's
            // Position.
            if (actions.Count > 0)
            {
                Action = actions[0];
            }
        }
    }
}
