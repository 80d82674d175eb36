/*
 * Fails an active quest when a SecondElapsedEvent is processed and any unit in DefendUnits is
 * dead; nothing in this class solves it. Unit references are written and read inside XmlInfo
 * finished callbacks, so they are handled only once XmlInfo runs those callbacks. Files that pass
 * version check 65 store a list of references, and older ones store at most one reference child.
 */
using System.Collections.Generic;
using Soulcraft.Quests.Events;
using Soulcraft.Entities.Units;
using Delta.Utilities.Xml;

namespace Soulcraft.Quests
{
	/// <summary>
	/// A quest where certain NPCs should be alive after set amount of time.
	/// </summary>
	public class DefendQuest : Quest
	{
		public static int DefendQuestNumber;
		public static List<DefendQuest> ActiveDefendQuests = new List<DefendQuest>();

		public IList<BaseUnit> DefendUnits;

		private string DefendUnitsListKeyword = "DefendUnits";
		private string DefendUnitReferenceKeyword = "DefendUnitReference";

		public DefendQuest()
			: base()
		{
			DefendUnits = new List<BaseUnit>();
		}

		public override XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
		{
			XmlNode node = base.SaveToXml(parentNode, info);

			// The node is captured by the delegate, so the list is added to the same node after
			// base saving has returned.
			info.AddFinishedCallback(delegate(XmlInfo finishedInfo)
			{
				finishedInfo.ReferenceListToXml<BaseUnit>(node, DefendUnitsListKeyword, DefendUnits);
			});

			return node;
		}

		public override void LoadFromXml(XmlNode node, XmlInfo info)
		{
			base.LoadFromXml(node, info);

			if (info.CheckVersion(65))
			{
				info.AddFinishedCallback(delegate(XmlInfo finishedInfo)
				{
					// This replaces the list built in the constructor with the one read from the
					// reference list.
					this.DefendUnits = finishedInfo.ReferenceListFromXml<BaseUnit>(node, DefendUnitsListKeyword);
				});
			}
			else
			{
				// Deprecated:
				info.AddFinishedCallback(delegate(XmlInfo finishedInfo)
				{
					// In the older format a missing child leaves DefendUnits empty.
					XmlNode defendUnitReferenceNode = node.GetChild(DefendUnitReferenceKeyword, false);
					if (defendUnitReferenceNode != null)
					{
						this.DefendUnits.Add(finishedInfo.ReferenceFromXml<BaseUnit>(defendUnitReferenceNode));
					}
				});
			}
		}

		public override void ProcessEvents(List<QuestEvent> eventList)
		{
			base.ProcessEvents(eventList);

			if (this.State != QuestState.Active)
			{
				return;
			}

			foreach (QuestEvent questEvent in eventList)
			{
				SecondElapsedEvent secondElapsedEvent = questEvent as SecondElapsedEvent;
				if (secondElapsedEvent != null)
				{
					// With an empty DefendUnits list this loop never fails the quest.
					foreach (var defendUnit in DefendUnits)
					{
						if (defendUnit.IsDead)
						{
							this.State = QuestState.Failed;
							return;
						}
					}
				}
			}
		}
	}
}
