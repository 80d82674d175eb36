/*
 * Counts kill events that pass the name and skill filters and solves an active quest once the
 * count reaches KillCount. Each counted kill's KillTime goes into a queue whose size is the
 * progress. When KillTimespan is above zero, UpdateKillTimes drops entries older than that many
 * milliseconds compared with BralaVan.Time.Milliseconds, so only kills inside a sliding window
 * count. With ReviveDecrease, each ReviveEvent removes the oldest stored kill. InitializeQuest
 * empties the queue. The settings persist to XML, with newer attributes read only behind version
 * checks, and to binary streams in Full mode in a fixed field order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using Soulcraft.Quests.Events;
using Soulcraft.Equipment;
using Delta.Utilities.Xml;
using Delta.Utilities.Helpers;
using System.Globalization;
using BralaVan;
using Soulcraft.Entities.Units;
using Soulcraft.Multiplayer;

namespace Soulcraft.Quests
{
	/// <summary>
	/// A quest type where enemies should be killed.
	/// </summary>
	public class KillQuest : Quest
	{
		private const string EnemyNameProperty = "EnemyName";
		private const string KillCountProperty = "KillCount";
		private const string KillSkillTypeProperty = "KillSkillType";
		private const string SlotTypeProperty = "SlotType";
		private const string SpecificSkillNameProperty = "SpecificSkillName";
		private const string KillTimespanProperty = "KillTimespan";
		private const string ReviveDecreaseProperty = "ReviveDecrease";
		private const string ExcludeEnemyNameProperty = "ExcludeEnemyName";

		/// <summary>
		/// Holds the KillTime of each counted kill with the oldest at the head; its Count is
		/// compared with KillCount.
		/// </summary>
		private Queue<long> killTimes;

		#region Properties
		
		[Browsable(true)]
		[Category("KillQuest")]
		[Description("If this is not empty, only killing enemies with set code-name count for KillCount.")]
		public string EnemyName { get; set; }

		[Browsable(true)]
		[Category("KillQuest")]
		[Description("If this is not empty, killing enemies with set code-name do NOT count for KillCount.")]
		public string ExcludeEnemyName { get; set; }

		[Browsable(true)]
		[Category("KillQuest")]
		[Description("How many enemies you need to kill.")]
		public int KillCount { get; set; }

		[Browsable(true)]
		[Category("KillQuest")]
		[Description("Set if you need a specific skill to use. (Enemy means Friendly fire kill)")]
		public SkillType KillSkillType { get; set; }

		[Browsable(true)]
		[Category("KillQuest")]
		[Description("If KillSkillType is set to Slot, only killing enemies with set EquipmentType count for KillCount. Note: Only use Weapon, Amulet, Boots and Armor.")]
		public EquipmentType SlotType { get; set; }

		[Browsable(true)]
		[Category("KillQuest")]
		[Description("If KillSkillType is set to Specific, only killing enemies with set code-name count for KillCount.")]
		public string SpecificSkillName { get; set; }

		[Browsable(true)]
		[Category("KillQuest")]
		[Description("If this is set to something higher than 0, all kills must happen in set timespan. [ms]")]
		public long KillTimespan { get; set; }

		[Browsable(true)]
		[Category("KillQuest")]
		[Description("If reviving ANY unit will decrease the counter again. Note: This really means ANY unit. only use this if you have no special conditions within this trigger. (e.g. Arena)")]
		public bool ReviveDecrease { get; set; }
		
		#endregion

		public KillQuest()
		{
			this.killTimes = new Queue<long>();
			this.EnemyName = "";
			this.ExcludeEnemyName = "";
			this.KillCount = 1;
			this.KillSkillType = SkillType.Any;
			this.SlotType = EquipmentType.Amulet;
			this.SpecificSkillName = "";
			this.ReviveDecrease = false;
		}

		public override void InitializeQuest()
		{
			base.InitializeQuest();
			// Clearing here keeps kills from an earlier run from counting toward the new one.
			this.killTimes.Clear();
		}

		public override void ProcessEvents(List<QuestEvent> eventList)
		{
			base.ProcessEvents(eventList);

			if (this.State != QuestState.Active)
			{
				return;
			}

			// Pruning before the events are read drops kills that left the window since the last
			// call.
			UpdateKillTimes();

			foreach (QuestEvent questEvent in eventList)
			{

				// A revive takes away the oldest stored kill; the Count check keeps Dequeue from
				// running on an empty queue.
				if (ReviveDecrease)
				{
				ReviveEvent reviveEvent = questEvent as ReviveEvent;
				if ( reviveEvent != null)
				{
					if (this.killTimes.Count > 0) {
						this.killTimes.Dequeue();
					}
				}
				}

				KillEvent killEvent = questEvent as KillEvent;
				if (killEvent != null)
				{
					// The name is matched against the killed unit's runtime class name, so
					// EnemyName "Imp" counts only units whose class is named Imp; an empty string
					// turns the filter off.
					if (this.EnemyName != "" && this.EnemyName != killEvent.KilledUnit.GetType().Name)
					{
						continue;
					}

					// The exclusion works on the same class name and is checked after EnemyName,
					// so both filters can apply to one kill.
					if (this.ExcludeEnemyName != "" && this.ExcludeEnemyName == killEvent.KilledUnit.GetType().Name)
					{
						continue;
					}

					if (this.KillSkillType != SkillType.Any)
					{
						// Once a skill filter is set, a kill that has no skill never counts.
						if (killEvent.KillSkill == null)
						{
							continue;
						}

						switch (this.KillSkillType)
						{
							case SkillType.Enemy:
								// Enemy accepts only kill skills whose PlayerType is
								// UnitRace.None.
								if (killEvent.KillSkill.PlayerType != UnitRace.None)
								{
									continue;
								}
								break;
							case SkillType.Slot:
								// Slot compares the equipment type of the killing skill with
								// SlotType.
								if (this.SlotType != killEvent.KillSkill.Type)
								{
									continue;
								}
								break;
							case SkillType.Specific:
								// Specific compares the skill's class name with SpecificSkillName.
								if (this.SpecificSkillName != killEvent.KillSkill.GetType().Name)
								{
									continue;
								}
								break;
						}
					}

					this.killTimes.Enqueue(killEvent.KillTime);
					// The queue is pruned again after the new kill is added. For example, with
					// KillTimespan 5000 and KillCount 3, kills at 1000, 4000 and 7000 and a
					// current time of 7000: 7000 - 1000 = 6000 is over 5000, so the first kill
					// drops, 2 remain and the quest stays active.
					UpdateKillTimes();

					// The count is tested with >= and the method returns at once, so any later
					// events in the list are ignored.
					if (this.killTimes.Count >= this.KillCount)
					{
						this.State = QuestState.Solved;
						return;
					}
				}
			}
		}

		private void UpdateKillTimes()
		{
			// Zero or a negative value turns the window off, and kills then never expire.
			if (this.KillTimespan <= 0)
			{
				return;
			}

			long currentTime = BralaVan.Time.Milliseconds;

			// Only the head is tested each round, so pruning stops at the first entry that is
			// still inside the window.
			while (killTimes.Count > 0 && (currentTime-killTimes.Peek() > this.KillTimespan))
			{
				killTimes.Dequeue();
			}
		}

		public override XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
		{
			XmlNode node = base.SaveToXml(parentNode, info);

			node.AddAttribute(EnemyNameProperty, EnemyName);
			node.AddAttribute(ExcludeEnemyNameProperty, ExcludeEnemyName);
			node.AddAttribute(SpecificSkillNameProperty, SpecificSkillName);
			// Numbers are written with the invariant culture so LoadFromXml parses them the same
			// way in any locale.
			node.AddAttribute(KillCountProperty, KillCount.ToString(CultureInfo.InvariantCulture.NumberFormat));
			node.AddAttribute(KillSkillTypeProperty, KillSkillType.ToString());
			node.AddAttribute(SlotTypeProperty, SlotType.ToString());
			node.AddAttribute(KillTimespanProperty, KillTimespan.ToString(CultureInfo.InvariantCulture.NumberFormat));
			node.AddAttribute(ReviveDecreaseProperty, ReviveDecrease.ToString());

			return node;
		}

		public override void LoadFromXml(XmlNode node, XmlInfo info)
		{
			base.LoadFromXml(node, info);

			// ExcludeEnemyName is not read here; it is read only after the version 50 check, so
			// older files keep the constructor's empty string.
			EnemyName = node.GetAttribute(EnemyNameProperty, false);
			SpecificSkillName = node.GetAttribute(SpecificSkillNameProperty, false);
			KillCount = int.Parse(node.GetAttribute(KillCountProperty, false), CultureInfo.InvariantCulture.NumberFormat);
			KillSkillType = EnumHelper.ToEnum<SkillType>(node.GetAttribute(KillSkillTypeProperty, false));
			SlotType = EnumHelper.ToEnum<EquipmentType>(node.GetAttribute(SlotTypeProperty, false));
			
			// Files below these versions lack the attribute, so KillTimespan and ReviveDecrease
			// keep their current values.
			if (info.CheckVersion(27))
			{
				KillTimespan = int.Parse(node.GetAttribute(KillTimespanProperty, false), CultureInfo.InvariantCulture.NumberFormat);
			}

			if (info.CheckVersion(39))
			{
				ReviveDecrease = bool.Parse(node.GetAttribute(ReviveDecreaseProperty, false));
			}

			if (info.CheckVersion(50))
			{
				this.ExcludeEnemyName = node.GetAttribute(ExcludeEnemyNameProperty, false);
			}
		}

		public override void WriteToStream(BinaryWriter writer, ReadWriteMode mode)
		{
			base.WriteToStream(writer, mode);

			// The field order here must match ReadFromStream exactly, because the reader uses it
			// to find each value.
			if (mode == ReadWriteMode.Full)
			{
				writer.Write(EnemyName);
				writer.Write(ExcludeEnemyName);
				writer.Write(SpecificSkillName);
				writer.Write(KillCount);
				writer.Write((int)KillSkillType);
				writer.Write((int)SlotType);
				writer.Write(KillTimespan);
				writer.Write(ReviveDecrease);
			}
		}

		public override void ReadFromStream(BinaryReader reader, ReadWriteMode mode)
		{
			base.ReadFromStream(reader, mode);

			if (mode == ReadWriteMode.Full)
			{
				EnemyName = reader.ReadString();
				ExcludeEnemyName = reader.ReadString();
				SpecificSkillName = reader.ReadString();
				KillCount = reader.ReadInt32();
				KillSkillType = (SkillType)reader.ReadInt32();
				SlotType = (EquipmentType)reader.ReadInt32();
				KillTimespan = reader.ReadInt64();
				ReviveDecrease = reader.ReadBoolean();
			}
		}
	}
}
