/*
 * Marks an active quest solved as soon as an ActionEvent arrives whose Action equals the
 * configured ActionType. That ActionType is saved to XML as its enum name and to binary streams as
 * an int, but only in Full mode. Each override calls the base class first, so the base data always
 * comes before this class's data.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using Delta.Utilities.Xml;
using Delta.Utilities.Helpers;
using Soulcraft.Multiplayer;
using Soulcraft.Quests.Events;

namespace Soulcraft.Quests
{
	/// <summary>
	/// Quest which can be solved by a specific player action.
	/// </summary>
	public class ActionQuest : Quest
	{
		private const string ActionTypeProperty = "ActionType";

		#region Properties
		[Browsable(true)]
		[Category("ActionQuest")]
		[Description("Player action to finish the quest.")]
		public ActionType ActionType { get; set; }
		#endregion
		public ActionQuest()
		{
			// Move is the value a quest keeps when neither XML nor a stream sets another.
			ActionType = ActionType.Move;
		}

		public override void ProcessEvents(List<QuestEvent> eventList)
		{
			base.ProcessEvents(eventList);

			// The base call above may have changed State, so the check comes after it; solved,
			// failed or inactive quests ignore the events.
			if (this.State != QuestState.Active)
			{
				return;
			}

			foreach (QuestEvent questEvent in eventList)
			{
				ActionEvent actionEvent = questEvent as ActionEvent;
				// The first matching event solves the quest, and any later events in the list are
				// left unread.
				if (actionEvent != null && actionEvent.Action == ActionType)
				{
					this.State = QuestState.Solved;
					return;
				}
			}
		}

		public override XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
		{
			XmlNode node = base.SaveToXml(parentNode, info);

			node.AddAttribute(ActionTypeProperty, ActionType.ToString());

			return node;
		}

		public override void LoadFromXml(XmlNode node, XmlInfo info)
		{
			base.LoadFromXml(node, info);

			// The attribute holds the enum name written by SaveToXml; Enum.Parse throws if the
			// name is not a member of ActionType.
			ActionType = (ActionType)Enum.Parse(typeof(ActionType), node.GetAttribute(ActionTypeProperty, false));
		}

		public override void WriteToStream(BinaryWriter writer, ReadWriteMode mode)
		{
			base.WriteToStream(writer, mode);

			// In other modes only the base data is written, so ReadFromStream must be called with
			// the same mode or the int would be misread.
			if (mode == ReadWriteMode.Full)
			{
				writer.Write((int)ActionType);
			}
		}

		public override void ReadFromStream(BinaryReader reader, ReadWriteMode mode)
		{
			base.ReadFromStream(reader, mode);

			if (mode == ReadWriteMode.Full)
			{
				ActionType = (ActionType)reader.ReadInt32();
			}
		}

		public override string GetDisplayName()
		{
			return base.GetDisplayName();
		}
	}
}
