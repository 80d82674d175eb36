/*
 * Builds the enemy list for each survival wave and tracks wave, boss and chest progress between
 * calls. Setting MatchData resets the counters, and GetPreloadData must fill the unit-group pool
 * and boss list before GetUpcomingWaveEnemies can return anyone. Each wave call revives and
 * forgets the previous wave's units, scales the new units to a running wave level, and records
 * them in lastWaveUnits. UpdateConfirmedKills reads that list to tally kills, so it has to run
 * before the next wave is requested. Chests are registered with AddKnownChests and re-placed one
 * at a time by UpdateChests as waves pass.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Delta.Utilities.Xml;
using Delta.Utilities.Datatypes;
using Soulcraft.Entities;
using Soulcraft.Entities.Trigger;
using Soulcraft.Entities.Units.Enemies;
using Soulcraft.Entities.Units.Enemies.BossEnemies;
using Soulcraft.Helpers;
using System.IO;
using Delta.Utilities.Helpers;
using Soulcraft.Entities.Units;
using Soulcraft.Multiplayer;
using RandomHelper = Delta.Utilities.Helpers.RandomHelper;

namespace Soulcraft.SurvivalMode
{
	public class SurvivalWaveContainer : BaseEntity
	{
		/// <summary>
		/// Source of the level advance, boss spacing, boss queue, chest interval and starting level
		/// used throughout.
		/// </summary>
		private SurvivalMatchData matchData;
		/// <summary>
		/// Pool of wave templates; a creep wave draws one from each half of this list.
		/// </summary>
		private IList<IWave> availableUnitGroups = new List<IWave>();
		/// <summary>
		/// Units handed out by the most recent wave call; revived and replaced at the start of the
		/// next one.
		/// </summary>
		private IList<BaseEnemy> lastWaveUnits = new List<BaseEnemy>();
		private IList<BaseEnemy> availableBosses = new List<BaseEnemy>();
		private IList<BaseUnit> availableChests = new List<BaseUnit>();
		/// <summary>
		/// Parallel to availableChests: entry i is where chest i stood when it was registered.
		/// </summary>
		private IList<Vector> chestSpawnPoints = new List<Vector>();
		
		/// <summary>
		/// Index from which UpdateChests starts searching for an unplaced chest; wraps to 0 once
		/// past the end.
		/// </summary>
		private int currentChest;

		/// <summary>
		/// Chests currently placed in the level; ReviveLastWaveUnits drops the ones that were
		/// destroyed and removed.
		/// </summary>
		private IList<BaseUnit> spawnedEnvironmentUnits = new List<BaseUnit>();
		/// <summary>
		/// Starts at InitialUnitLevel and rises every wave; it is the stat level for creeps and the
		/// base for boss-wave levels.
		/// </summary>
		private int waveLevel;
		private int bossSequenceNumber;
		/// <summary>
		/// Wave number of the last boss wave; a boss wave comes when UpcomingWave is
		/// BossWaveDistance past it.
		/// </summary>
		private int lastBossWave;
		private int lastChestWave;

		/// <summary>
		/// Stays false until AddKnownChests runs, which keeps UpdateChests idle.
		/// </summary>
		private bool chestsObtained = false;

		public SurvivalMatchData MatchData
		{
			get
			{
				return this.matchData;
			}
			// A null value is ignored, so the old data and counters survive; any non-null value
			// restarts the run from wave 1.
			private set
			{
				if (value == null) return;
				this.matchData = value;
				this.ResetAndRestart();
			}
		}

		[Category("Trigger")]
		[Browsable(false)]
		public int UpcomingWave { get; private set; }

		[Category("Trigger")]
		[Browsable(false)]
		public int CurrentWaveLevel
		{
			get
			{
				return this.waveLevel;
			}
		}

		public int LastDefeatedWave { get; private set; }
		public int LastDefeatedWaveLevel { get; private set; }
		public int DefeatedTotalEnemies { get; private set; }
		public int DefeatedBosses { get; private set; }
		public int DefeatedChests { get; private set; }

		public SurvivalWaveContainer() : this(Vector.Zero)
		{
		}

		/// <summary>
		/// Assigning through the property also runs ResetAndRestart with the latest match data.
		/// </summary>
		public SurvivalWaveContainer(Vector setPosition)
			: base(setPosition)
		{
			this.MatchData = SurvivalMatchData.GetLatest();
		}

		public IList<BaseEnemy> GetUpcomingWaveEnemies()
		{
			var preparedEnemies = new List<BaseEnemy>();
			if (this.MatchData == null || this.availableUnitGroups.Count == 0) return preparedEnemies;

			var creepWave = true;
			// Once the level reaches a positive RuleIterationMaxLevel, it only climbs by 1 per
			// wave and creepWave stays true, so no further boss waves occur.
			if (this.MatchData.RuleIterationMaxLevel > 0 && this.waveLevel >= this.MatchData.RuleIterationMaxLevel)
			{
				this.waveLevel += 1;
			}
			else
			{
				this.waveLevel += this.MatchData.GetLevelAdvance(this.UpcomingWave);
				// Example: BossWaveDistance 5 and lastBossWave 1 make wave 6 a boss wave;
				// lastBossWave then becomes 6, so the next is wave 11.
				creepWave = this.UpcomingWave - this.MatchData.BossWaveDistance != this.lastBossWave;
			}
			// Must run before lastWaveUnits is refilled below, since it revives and then empties
			// that list.
			this.ReviveLastWaveUnits();

			if (creepWave == false)
			{
				// Boss wave
				var randomDefenderGroup = this.availableUnitGroups[RandomHelper.RandomInt(0, this.availableUnitGroups.Count)];
				int defenderStatLevel;
				foreach (var unit in randomDefenderGroup.GetEnemies())
				{
					preparedEnemies.Add(unit);
				}
				foreach (var unit in preparedEnemies)
				{
					// Defenders fight one level under the wave, clamped to 1..90; e.g. waveLevel
					// 12 with InitialUnitLevel 5 gives stat level 11 and BaseLevel 6.
					defenderStatLevel = this.waveLevel - 1;
					if (defenderStatLevel < 1)
					{
						defenderStatLevel = 1;
					}
					else if (defenderStatLevel > 90)
					{
						defenderStatLevel = 90;
					}
					unit.UpdateValuesByLevel(defenderStatLevel);
					unit.BuffProperties.ResetAccumulators(defenderStatLevel, true); 
					unit.BaseLevel = defenderStatLevel - this.MatchData.InitialUnitLevel;
					if (unit.BaseLevel < 1)
					{
						unit.BaseLevel = 1;
					}
					else if (unit.BaseLevel > 90)
					{
						unit.BaseLevel = 90;
					}
					this.lastWaveUnits.Add(unit);
				}
				// Queue entries wrap over the boss list, so an entry of 7 with five bosses picks
				// index 2; the boss uses the wave level minus 3, clamped like the defenders.
				var boss = this.availableBosses[this.MatchData.BossQueue[this.bossSequenceNumber] % this.availableBosses.Count];
				defenderStatLevel = this.waveLevel - 3;
				if (defenderStatLevel < 1)
				{
					defenderStatLevel = 1;
				}
				else if (defenderStatLevel > 90)
				{
					defenderStatLevel = 90;
				}
				boss.UpdateValuesByLevel(defenderStatLevel);
				boss.BuffProperties.ResetAccumulators(defenderStatLevel, true);
				boss.BaseLevel = defenderStatLevel - this.MatchData.InitialUnitLevel;
				if (boss.BaseLevel < 1)
				{
					boss.BaseLevel = 1;
				}
				else if (boss.BaseLevel > 90)
				{
					boss.BaseLevel = 90;
				}
				preparedEnemies.Add(boss);
				this.lastWaveUnits.Add(boss);
				// Steps through the boss queue cyclically, so bosses repeat in queue order.
				this.bossSequenceNumber = (this.bossSequenceNumber + 1) % this.MatchData.BossQueue.Count;
				this.lastBossWave = this.UpcomingWave;
			}
			else
			{
				// Creep wave
				var wave = this.availableUnitGroups[RandomHelper.RandomInt(0, this.availableUnitGroups.Count / 2)];
				var otherWave = this.availableUnitGroups[RandomHelper.RandomInt(this.availableUnitGroups.Count / 2, this.availableUnitGroups.Count)];
				foreach (var unit in wave.GetEnemies())
				{
					preparedEnemies.Add(unit);
				}
				foreach (var unit in otherWave.GetEnemies())
				{
					preparedEnemies.Add(unit);
				}
				foreach (var unit in preparedEnemies)
				{
					// Creep levels use waveLevel directly, and BaseLevel here is not clamped to
					// 1..90.
					unit.UpdateValuesByLevel(this.waveLevel);
					unit.BuffProperties.ResetAccumulators(this.waveLevel, true); 
					unit.BaseLevel = this.waveLevel - this.MatchData.InitialUnitLevel;
					this.lastWaveUnits.Add(unit);
				}
			}
			// Advanced only after building, so UpcomingWave - 1 is the wave just handed out.
			this.UpcomingWave += 1;
			return preparedEnemies;
		}

		/// <summary>
		/// Guild variant: wave N takes clan member N-1's DefenseLevel as the wave level and that
		/// index's defenders and boss. It returns an empty list when no enemy clan is set.
		/// </summary>
		public IList<BaseEnemy> GetUpcomingGuildWave()
		{
			var preparedEnemies = new List<BaseEnemy>();
			if (Program.RootScene.CurrentEnemyClan == null) return preparedEnemies;
			this.waveLevel = Program.RootScene.CurrentEnemyClan.FightingClan.ClanMembers[this.UpcomingWave- 1].DefenseLevel;
			this.ReviveLastWaveUnits();

			foreach (var def in Program.RootScene.CurrentEnemyClan.Defenders[this.UpcomingWave- 1])
			{
				preparedEnemies.Add(def);
			}

			var wave = this.availableUnitGroups[RandomHelper.RandomInt(0, this.availableUnitGroups.Count)];
			int defenderStatLevel = 0;
			int defenderCount = Program.RootScene.CurrentEnemyClan.Defenders[this.UpcomingWave - 1].Count;
			var waveEnemies = wave.GetEnemies();

			// Tops the wave up to five non-boss units; e.g. 2 clan defenders allow at most 3 group
			// units, fewer if the group is smaller.
			for (int i = 0; i < (5 - defenderCount) && i < waveEnemies.Count; i++)
			{
				var unit = waveEnemies[i];
				defenderStatLevel = this.waveLevel - 1;
				if (defenderStatLevel < 1)
				{
					defenderStatLevel = 1;
				}
				else if (defenderStatLevel > 90)
				{
					defenderStatLevel = 90;
				}
				unit.UpdateValuesByLevel(defenderStatLevel);
				unit.BuffProperties.ResetAccumulators(defenderStatLevel, true);
				unit.BaseLevel = defenderStatLevel - this.MatchData.InitialUnitLevel;
				if (unit.BaseLevel < 1)
				{
					unit.BaseLevel = 1;
				}
				else if (unit.BaseLevel > 90)
				{
					unit.BaseLevel = 90;
				}
				preparedEnemies.Add(unit);
				lastWaveUnits.Add(unit);
			}

			// The clan boss is added after the top-up, so the list can hold six units. Clan
			// defenders and this boss are not put into lastWaveUnits.
			preparedEnemies.Add(Program.RootScene.CurrentEnemyClan.Bosses[this.UpcomingWave - 1]);
			this.UpcomingWave += 1;

			return preparedEnemies;
		}

		public void UpdateChests()
		{
			// Places at most one chest per call, once ChestIntervalWaves have passed since the
			// last one (interval 3, last chest at wave 4: from wave 7 on) and some known chest is
			// not placed.
			if (this.chestsObtained == true && this.UpcomingWave - this.MatchData.ChestIntervalWaves >= this.lastChestWave && this.spawnedEnvironmentUnits.Count < this.availableChests.Count)
			{
				if (this.currentChest >= this.availableChests.Count)
				{
					this.currentChest = 0;
				}
				for (int i = this.currentChest; i < this.availableChests.Count; i++)
				{
					if (this.spawnedEnvironmentUnits.Contains(this.availableChests[i]) == false)
					{
						// Reuses the position captured for this chest in AddKnownChests.
						this.availableChests[i].Position = this.chestSpawnPoints[i];
						this.ParentLevel.Add(this.availableChests[i]);
						this.currentChest = i + 1;

						// The host sends an add event so clients also get the chest.
						if (MultiplayerSystem.Instance.Mode == MultiplayerMode.Host) {
							MultiplayerSystem.Instance.EventManager.AddSendEvent(new Multiplayer.Events.AddToLevelEvent(this.availableChests[i]));
						}

						this.spawnedEnvironmentUnits.Add(this.availableChests[i]);
						// Restarts the interval countdown from the current wave.
						this.lastChestWave = this.UpcomingWave;
						break;
					}
				}
			}
		}

		/// <summary>
		/// Registers chests by readying them for redeployment and recording each current position
		/// as its spawn point at the same index. It also enables UpdateChests.
		/// </summary>
		public void AddKnownChests(List<Chest> chestsToAdd)
		{
			foreach (var chest in chestsToAdd)
			{
				chest.PrepareRedeployment();
				this.availableChests.Add(chest);
				this.chestSpawnPoints.Add(chest.Position);
			}

			this.chestsObtained = true;
		}

		/// <summary>
		/// Readies the last wave's enemies for reuse. Chests that are dead and no longer in a level
		/// count as defeated, are readied and leave the placed list, so UpdateChests can place them
		/// again.
		/// </summary>
		private void ReviveLastWaveUnits()
		{
			foreach (var enemy in this.lastWaveUnits)
			{
				enemy.PrepareRedeployment();
			}

			var currentList = new List<BaseUnit>();
			foreach (var unit in this.spawnedEnvironmentUnits)
			{
				if (unit.IsDead && unit.ParentLevel == null)
				{
					unit.PrepareRedeployment();
					++this.DefeatedChests;
				}
				else
				{
					currentList.Add(unit);
				}
			}

			// Rebuilt as a new list from the chests that stay placed.
			this.spawnedEnvironmentUnits = new List<BaseUnit>();
			foreach (var unit in currentList)
			{
				this.spawnedEnvironmentUnits.Add(unit);
			}
			
			// A fresh list is used, so the next wave call records only its own units.
			this.lastWaveUnits = new List<BaseEnemy>();
		}

		public override void GetPreloadData(Engine.PreloadData data)
		{
			base.GetPreloadData(data);

			// The default pool is built only when empty. Its first 30 entries are mostly Creeps
			// and its last 30 mostly Insane, so the half split in creep waves pairs an easier
			// group with a harder one.
			if (this.availableUnitGroups.Count == 0)
			{
				this.availableUnitGroups.Add(new RandomWave(GroupType.Creeps, false));
				this.availableUnitGroups.Add(new RandomWave(GroupType.Creeps, false));
				this.availableUnitGroups.Add(new RandomWave(GroupType.Melee, false));
				this.availableUnitGroups.Add(new RandomWave(GroupType.Creeps, false));
				this.availableUnitGroups.Add(new RandomWave(GroupType.Mixed, false));
				this.availableUnitGroups.Add(new RandomWave(GroupType.Creeps, false));
				this.availableUnitGroups.Add(new RandomWave(GroupType.Ranged, false));
				this.availableUnitGroups.Add(new RandomWave(GroupType.Melee, false));
				this.availableUnitGroups.Add(new RandomWave(GroupType.Creeps, false));
				this.availableUnitGroups.Add(new RandomWave(GroupType.Suicide, false));
				this.availableUnitGroups.Add(new RandomWave(GroupType.Creeps, false));
				this.availableUnitGroups.Add(new RandomWave(GroupType.Ranged, false));
				this.availableUnitGroups.Add(new RandomWave(GroupType.Mixed, false));
				this.availableUnitGroups.Add(new RandomWave(GroupType.Creeps, false));
				this.availableUnitGroups.Add(new RandomWave(GroupType.Insane, false));
				this.availableUnitGroups.Add(new RandomWave(GroupType.Melee, false));
				this.availableUnitGroups.Add(new RandomWave(GroupType.Ranged, false));
				this.availableUnitGroups.Add(new RandomWave(GroupType.Creeps, false));
				this.availableUnitGroups.Add(new RandomWave(GroupType.Mixed, false));
				this.availableUnitGroups.Add(new RandomWave(GroupType.Insane, false));
				this.availableUnitGroups.Add(new RandomWave(GroupType.Ranged, false));
				this.availableUnitGroups.Add(new RandomWave(GroupType.Melee, false));
				this.availableUnitGroups.Add(new RandomWave(GroupType.Creeps, false));
				this.availableUnitGroups.Add(new RandomWave(GroupType.Mixed, false));
				this.availableUnitGroups.Add(new RandomWave(GroupType.Suicide, false));
				this.availableUnitGroups.Add(new RandomWave(GroupType.Insane, false));
				this.availableUnitGroups.Add(new RandomWave(GroupType.Mixed, false));
				this.availableUnitGroups.Add(new RandomWave(GroupType.Ranged, false));
				this.availableUnitGroups.Add(new RandomWave(GroupType.Melee, false));
				this.availableUnitGroups.Add(new RandomWave(GroupType.Insane, false));
				this.availableUnitGroups.Add(new RandomWave(GroupType.Mixed, false));
				this.availableUnitGroups.Add(new RandomWave(GroupType.Melee, false));
				this.availableUnitGroups.Add(new RandomWave(GroupType.Ranged, false));
				this.availableUnitGroups.Add(new RandomWave(GroupType.Creeps, false));
				this.availableUnitGroups.Add(new RandomWave(GroupType.Insane, false));
				this.availableUnitGroups.Add(new RandomWave(GroupType.Insane, false));
				this.availableUnitGroups.Add(new RandomWave(GroupType.Mixed, false));
				this.availableUnitGroups.Add(new RandomWave(GroupType.Melee, false));
				this.availableUnitGroups.Add(new RandomWave(GroupType.Insane, false));
				this.availableUnitGroups.Add(new RandomWave(GroupType.Suicide, false));
				this.availableUnitGroups.Add(new RandomWave(GroupType.Creeps, false));
				this.availableUnitGroups.Add(new RandomWave(GroupType.Ranged, false));
				this.availableUnitGroups.Add(new RandomWave(GroupType.Mixed, false));
				this.availableUnitGroups.Add(new RandomWave(GroupType.Insane, false));
				this.availableUnitGroups.Add(new RandomWave(GroupType.Insane, false));
				this.availableUnitGroups.Add(new RandomWave(GroupType.Creeps, false));
				this.availableUnitGroups.Add(new RandomWave(GroupType.Melee, false));
				this.availableUnitGroups.Add(new RandomWave(GroupType.Ranged, false));
				this.availableUnitGroups.Add(new RandomWave(GroupType.Insane, false));
				this.availableUnitGroups.Add(new RandomWave(GroupType.Insane, false));
				this.availableUnitGroups.Add(new RandomWave(GroupType.Mixed, false));
				this.availableUnitGroups.Add(new RandomWave(GroupType.Ranged, false));
				this.availableUnitGroups.Add(new RandomWave(GroupType.Insane, false));
				this.availableUnitGroups.Add(new RandomWave(GroupType.Melee, false));
				this.availableUnitGroups.Add(new RandomWave(GroupType.Mixed, false));
				this.availableUnitGroups.Add(new RandomWave(GroupType.Ranged, false));
				this.availableUnitGroups.Add(new RandomWave(GroupType.Insane, false));
				this.availableUnitGroups.Add(new RandomWave(GroupType.Suicide, false));
				this.availableUnitGroups.Add(new RandomWave(GroupType.Insane, false));
				this.availableUnitGroups.Add(new RandomWave(GroupType.Insane, false));
			}
			foreach (var wave in this.availableUnitGroups)
			{
				var unitWave = wave as RandomWave;
				if (unitWave != null)
				{
					// Only RandomWave groups are preloaded, with their units created against this
					// entity's level.
					var unitList = unitWave.Preload(this.ParentLevel);
					foreach (var unit in unitList)
					{
						unit.GetPreloadData(data);
					}
				}
			}

			this.availableBosses.Add(new AbominationBoss());
			this.availableBosses.Add(new ToxicistBoss());
			this.availableBosses.Add(new GladiatorBoss());
			this.availableBosses.Add(new ShockWingBoss());
			this.availableBosses.Add(new WarlockBoss());
			foreach (var boss in this.availableBosses)
			{
				boss.GetPreloadData(data);
				// Bosses get their multiplier after their own preload.
				boss.StatMultiplier = 0.5f;
			}

			// Chests must be registered again through AddKnownChests after a preload.
			this.chestsObtained = false;
		}

		/// <summary>
		/// Starts a new run: wave 1 at InitialUnitLevel, and with lastBossWave at 1 the first boss
		/// wave is 1 + BossWaveDistance. Known chests and their spawn points are discarded.
		/// </summary>
		private void ResetAndRestart()
		{
			this.UpcomingWave = 1;
			this.waveLevel = this.MatchData.InitialUnitLevel;
			this.bossSequenceNumber = 0;
			this.lastBossWave = this.UpcomingWave;
			this.currentChest = 0;

			this.LastDefeatedWaveLevel = 0;
			this.DefeatedTotalEnemies = 0;
			this.DefeatedBosses = 0;
			this.DefeatedChests = 0;

			this.availableChests = new List<BaseUnit>();
			this.chestSpawnPoints = new List<Vector>();
		}

		/// <summary>
		/// Meant to be called after a wave is cleared: every unit in lastWaveUnits counts as
		/// defeated. A boss kill is counted only when that wave was the boss wave and one of the
		/// listed units is a boss from availableBosses.
		/// </summary>
		public void UpdateConfirmedKills()
		{
			this.LastDefeatedWaveLevel = this.waveLevel;
			this.LastDefeatedWave = this.UpcomingWave - 1;
			this.DefeatedTotalEnemies += this.lastWaveUnits.Count;
			if (this.LastDefeatedWave == this.lastBossWave && this.lastWaveUnits.Any(this.availableBosses.Contains))
			{
				++this.DefeatedBosses;
			}
		}

		#region Xml

		/// <summary>
		/// No extra state is saved or loaded beyond the base entity.
		/// </summary>
		public override void LoadFromXml(XmlNode node, XmlInfo info)
		{
			base.LoadFromXml(node, info);
		}

		public override XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
		{
			return base.SaveToXml(parentNode, info);
		}

		#endregion

		#region Networking

		/// <summary>
		/// Only a full write carries the match data; ReadFromStream must read in the same order.
		/// </summary>
		public override void WriteToStream(BinaryWriter writer, Multiplayer.ReadWriteMode mode)
		{
			base.WriteToStream(writer, mode);

			if (mode == Multiplayer.ReadWriteMode.Full)
			{
				ObjectHelper.WriteToStream(writer, mode, this.MatchData);
			}
		}
		public override void ReadFromStream(BinaryReader reader, Multiplayer.ReadWriteMode mode)
		{
			base.ReadFromStream(reader, mode);

			if (mode == Multiplayer.ReadWriteMode.Full)
			{
				// Assigning through the property restarts the wave state on the receiving side.
				this.MatchData = ObjectHelper.ReadFromStream<SurvivalMatchData>(reader, mode);
			}
		}

		#endregion
	}
}
