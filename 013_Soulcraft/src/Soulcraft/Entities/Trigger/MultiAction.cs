using System;
using System.Collections.Generic;
using System.ComponentModel;
using Delta.Rendering;
using Delta.Utilities.Datatypes;
using Soulcraft.Engine;
using Delta.Utilities.Xml;
using Soulcraft.Helpers;
using System.IO;
using Soulcraft.Level;
using Soulcraft.Multiplayer;
using Delta.Rendering.Basics.Drawing;

namespace Soulcraft.Entities.Trigger
{
    /// <summary>
    /// Executes a list of actions.
    /// </summary>
    [Android.Runtime.Preserve(AllMembers = true)]
    public class MultiAction : TriggerAction
    {
        /// <summary>
        /// List of actions.
        /// </summary>
        private EventList<TriggerAction> actionList;

        #region Properties
        /// <summary>
        /// The Soulcraft level is a property of its own, since all actions of the list must get it too.
        /// </summary>
        [Browsable(false)]
        public override SoulcraftLevel ParentLevel
        {
            get
            {
                return base.ParentLevel;
            }
            set
            {
                base.ParentLevel = value;

                // Passing the level on keeps every child action able to reach the level it runs
                // in.
                foreach (TriggerAction triggerAction in ActionList)
                {
                    triggerAction.ParentLevel = this.ParentLevel;
                }
            }
        }

        /// <summary>
        /// The list of executed actions.
        /// </summary>
        [Browsable(true)]
        [Category("Trigger Action")]
        [Description("List of executed actions")]
        public EventList<TriggerAction> ActionList
        {
            get { return actionList; }
            set 
            {
                // Remove this event from the old list
                if (actionList != null)
                {
                    // Unhooking the old list stops it from still changing positions and levels of
                    // this action after replacement.
                    actionList.ItemAddedEvent -= HandleItemAdded;
                }

                actionList = value;

                // Add this event to the new list
                actionList.ItemAddedEvent += HandleItemAdded;
            }
        }
        #endregion

        #region Construction
        /// <summary>
        /// Constructs a nultiaction with an empty List.
        /// </summary>
        public MultiAction() : this(Vector.Zero, null) { }
        #endregion

        #region ActionList
        private String ActionListProperty = "ActionList";
        /// <summary>
        /// Initializes a MultiAction instance.
        /// </summary>
        /// <param name="position">The position of the button to instantiate the list with default actions.</param>
        /// <param name="actionList">List of actions.</param>
        public MultiAction(Vector position, EventList<TriggerAction> actionList)
            : base(position)
        {
            // Create the list and insert the item.
            if (actionList == null)
            {
                ActionList = new EventList<TriggerAction>();
            }
            else
            {
                ActionList = actionList;
            }
        }

        /// <summary>
        /// Adds default positions to a new added action.
        /// </summary>
        /// <param name="item">Item which has been added.</param>
        private void HandleItemAdded(TriggerAction item)
        {
            if (item.Position == Vector.Zero)
            {
                // Actions without a position are placed one unit right and down of this action, so
                // they are not stacked on it in the editor.
                item.Position = Position + Vector.UnitX + Vector.UnitY;
            }

            // Give the item a reference to the Soulcraft level.
            item.ParentLevel = ParentLevel;
        }

        #endregion

        #region Query methods
        /// <summary>
        /// Gets all pickables out of the action and its list.
        /// </summary>
        /// <param name="pickableDelegate">Delegate holding the pickable method.</param>
        /// <returns>True, if the enumeration should be continued.</returns>
        public override bool ForEachPickable(PickableDelegate pickableDelegate)
        {
            // If the base class doesn't need any more pickables, return immediately
            if (!base.ForEachPickable(pickableDelegate))
            {
                return false;
            }

            foreach (TriggerAction singleAction in ActionList)
            {
                // Stops as soon as the delegate or any child asks to end the enumeration.
                if (!singleAction.ForEachPickable(pickableDelegate))
                {
                    return false;
                }
            }

            return true;
        }
        #endregion

        /// <summary>
        /// Executes the action, if it is active.
        /// </summary>
        /// <param name="level">The level of the touch event.</param>
        /// <returns>True, if the base collision shoud be executed.</returns>
        public override bool Execute(SoulcraftLevel level, bool direct)
        {
            // Test if the base method ist successfull
            if (base.Execute(level, direct))
            {
                foreach (TriggerAction action in ActionList)
                {
                    // Children are prepared through PrepareExecute, not run directly, so each
                    // applies its own activation rules.
                    action.PrepareExecute(level);
                }
            }

            return true;
        }

        public override void Render()
        {
            base.Render();

            foreach (TriggerAction action in ActionList)
            {
                Line.Draw(Position, action.Position, Delta.Utilities.Datatypes.Color.White);
                action.Render();
            }
        }


        public override void LoadFromXml(XmlNode node, XmlInfo info)
        {
            base.LoadFromXml(node, info);
            IList<TriggerAction> loadedActions = info.ListFromXml<TriggerAction>(node, ActionListProperty);
            
			// Items are added before the list is assigned, so HandleItemAdded does not fire for
			// them and loaded positions and ParentLevel are left untouched.
			EventList<TriggerAction> list = new EventList<TriggerAction>();
			foreach (TriggerAction action in loadedActions) {
				list.Add (action);
			}
			
			ActionList = list;
        }

        public override XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
        {
            XmlNode childNode = base.SaveToXml(parentNode,info);

            info.ListToXml(childNode, ActionListProperty, ActionList);

            return childNode;
        }

        public override void WriteToStream(BinaryWriter writer, ReadWriteMode mode)
        {
            base.WriteToStream(writer, mode);
            
            // The child list goes to the stream only in Full mode; ReadFromStream must use the
            // same mode to stay aligned.
            if (mode == ReadWriteMode.Full)
            {
                ObjectHelper.ListToStream(writer, mode, ActionList);
            }
        }

        public override void ReadFromStream(BinaryReader reader, ReadWriteMode mode)
        {
            base.ReadFromStream(reader, mode);

            if (mode == ReadWriteMode.Full)
            {
                IList<TriggerAction> loadedActions = ObjectHelper.ListFromStream<TriggerAction>(reader, mode);

                EventList<TriggerAction> list = new EventList<TriggerAction>();
			    foreach (TriggerAction action in loadedActions) {
				    list.Add (action);
			    }

                ActionList = list;
            }
        }
    }
}
