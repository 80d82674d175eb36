/*
 * Runs survival and clan-fight waves as a two-phase loop in Tick. With no wave spawned, it waits
 * WaveDelay (the first wave skips the wait), loads the next wave's enemies from the
 * SurvivalWaveContainer, announces the wave and updates the HUD. With a wave spawned, it releases
 * enemies while the level is under MaxEnemiesOnScreen. Once all are spawned and dead, it confirms
 * the kill once and records the wave and play time; after every enemy has also left the level, it
 * resets through CleanUpForNextWave. In clan fights each wave is one enemy clan member, and the
 * level is won when no boss is left for the next wave.
 */
using System.Collections.Generic;
using BralaVan;
using Delta.Graphics;
using Delta.ContentSystem;
using Delta.ContentSystem.Graphics;
using Delta.Utilities.Achievements;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Tracker;
using Delta.Utilities.Xml;
using Delta.Rendering.Cameras;
using Delta.Rendering.Models;
using Delta.UserInterface.I18n;
using Soulcraft.Engine;
using Soulcraft.Entities.Environment.LifeTimeEntities;
using Soulcraft.Entities.Trigger;
using Soulcraft.Entities.Units;
using Soulcraft.Entities.Units.Enemies;
using Soulcraft.Helpers;
using Soulcraft.Level;
using Soulcraft.Skills;
using Soulcraft.UI;
using Soulcraft.UI.Scenes;
using Soulcraft.Effects;
using Soulcraft.Social.ClanSystem;

namespace Soulcraft.SurvivalMode
{
	public class SurvivalWaveTrigger : WaveTrigger
	{
		#region Constants

		private const string SurvivalWaveContainerProperty = "SurvivalWaveContainer";

		#endregion

		#region Fields

		/// <summary>
		/// Play time summed over waves, counted from spawn to kill confirmation only, so the gaps
		/// between waves are not included.
		/// </summary>
		private long playTimeMilliSec;
		/// <summary>
		/// Selects Tick's phase: false waits to spawn a wave, true spawns enemies and watches them.
		/// </summary>
		private bool waveSpawned;
		/// <summary>
		/// Keeps the end-of-wave message and counters from repeating while dead enemies are still
		/// in the level.
		/// </summary>
		private bool waveKillConfirmed;
		private long waveStartTime;
		private string waveStartMessage;
		private string waveEndMessage;

		#endregion

		#region Properties

		public SurvivalWaveContainer SurvivalWaveContainer { get; set; }

		public override bool IsActive
		{
			// A trigger without a container cannot become active, which is why the constructor
			// creates the container before setting IsActive.
			set { base.IsActive = (SurvivalWaveContainer == null) ? false : value; }
			get { return base.IsActive; }
		}

		public float PlayTime
		{
			// Milliseconds to seconds, e.g. 12500 ms gives 12.5.
			get { return playTimeMilliSec * 0.001f; }
		}

		public int LastDefeatedWave { get; private set; }
		public bool GuildMode { get; set; }

		#endregion

		#region Init

		public SurvivalWaveTrigger()
			: this( Vector.Zero, null, new EventList<SpawnPoint>() )
		{
		}

		public SurvivalWaveTrigger(Vector position, TriggerAction finishAction, EventList<SpawnPoint> spawnPointList)
			: base( position, finishAction, spawnPointList )
		{
			IsMultiUse = true;

			SurvivalWaveContainer = new SurvivalWaveContainer();

			CleanUpForNextWave();

			IsActive = true;

			// Short pause between waves; the first wave ignores it.
			WaveDelay = 0.1f;
			LastDefeatedWave = 0;

			waveStartTime = 0;
			playTimeMilliSec = 0;
		}

		#endregion

		#region Logic

		public override void Tick()
		{
			#region If is active
			if( ( IsActive == true ) && ( ParentLevel != null ) )
			#endregion
			{
				#region if wave was spwned
				if( waveSpawned )
				{
					#region if enemies can be spawned
					// No spawning this frame when the screen is full or every enemy of the wave is
					// already out.
					if( ( ParentLevel.EnemyCount < MaxEnemiesOnScreen ) && ( spawnedEnemyCount < enemyList.Count ) )
						#endregion
					{
						timeSinceLastSpawn += Time.Delta;
						if( timeSinceLastSpawn >= SpawnDelay )
						{
							Spawn( enemyList[spawnedEnemyCount], false );
						}
					}
					else
					{
						timeSinceLastSpawn = 0;
						if( spawnedEnemyCount >= enemyList.Count )
						{
							#region Check if dead and confirm it
							// Checks if all enemies are dead -> then the wave is won
							bool confirmKill = true;
							bool waveIsOver = true;

							// A dead enemy confirms the kill, but the wave counts as over only
							// once each enemy has also been removed from the level (ParentLevel
							// null).
							int i = enemyList.Count - 1;
							while( i >= 0 )
							{
								if( enemyList[i].IsDead == false )
								{
									confirmKill = false;
									waveIsOver = false;
								}

								if( enemyList[i].ParentLevel != null )
								{
									waveIsOver = false;
								}

								i--;
							}

							if( ( confirmKill == true ) && ( waveKillConfirmed == false ) )
							{
								// Example: with UpcomingWave at 4, the defeated wave is 3.
								LastDefeatedWave = SurvivalWaveContainer.UpcomingWave - 1;

								string wavePassMessage =
									ParentLevel.MetaLevel.IsClanFight ? Localization.Get( "social_guild_wave_end", LastDefeatedWave.ToString() ) : Localization.Get( "survival_wave_end", LastDefeatedWave.ToString() );

								ParentLevel.MessageQueue.Enqueue( StandardEffects.QuestSolvedEffect( wavePassMessage ) );
								// Add message
								playTimeMilliSec += Time.Milliseconds - waveStartTime;
								waveKillConfirmed = true;
								SurvivalWaveContainer.UpdateConfirmedKills();

								if( ParentLevel.MetaLevel.IsClanFight )
								{
									// Check if wave after defeated boss doesn't exist
									if( Program.RootScene.CurrentEnemyClan.Bosses.Count < SurvivalWaveContainer.UpcomingWave )
									{
										// Example: an enemy clan with 3 bosses and UpcomingWave at
										// 4 has no next opponent, so the level is won as soon as
										// this wave is confirmed.
										ParentLevel.LevelWon = true;
									}
								}
							}

							if( waveIsOver == true )
							{
								// Resets timers and flags and drops the enemy list, so the next
								// Tick starts waiting for the following wave.
								CleanUpForNextWave();
							}
							#endregion
						}
					}
				}
				#endregion
				#region if wave wasnt spwned
				else
				{
					timeSinceLastWave += Time.Delta;
					if( ( timeSinceLastWave >= WaveDelay ) || ( SurvivalWaveContainer.UpcomingWave == 1 ) )
					{
						if( ParentLevel.MetaLevel.IsClanFight )
						{
							SpawnGuildWave();
						}
						else
						{
							SpawnSurvivalWave();
						}
						// Play time for this wave is measured from here.
						waveStartTime = Time.Milliseconds;
						waveSpawned = true;

					}
				}
				#endregion
			}
		}

		private void SpawnSurvivalWave()
		{
			// Load future wave
			enemyList = SurvivalWaveContainer.GetUpcomingWaveEnemies();

			// Difficulty compares the player's level with the level of the wave.
			DifficultyType difficultyMode = UnitHelper.DetermineDifficultyType( ParentLevel.Player.Level, SurvivalWaveContainer.CurrentWaveLevel );

			string difficultyMessage =
				Localization.Get( "tilestate_social_survival_wave", new string[] { ( SurvivalWaveContainer.UpcomingWave - 1 ).ToString() } ) +
				"\\n" +
				Localization.Get( "tilestate_social_survival_Level", new string[] { SurvivalWaveContainer.CurrentWaveLevel.ToString() } ) +
				" (" + difficultyMode.ToString() + ")";

			ParentLevel.MessageQueue.Enqueue( StandardEffects.QuestGivenEffect( difficultyMessage ) );

			SurvivalWaveContainer.UpdateChests();

			var gameScene = Program.OverrideScene as GameScene;
			if( gameScene != null )
			{
				gameScene.PlayerHud.SetDifficultyStatus( difficultyMessage, difficultyMode );
			}
		}

		private void SpawnGuildWave()
		{
			string messageSurvival = "";
			string iconMessage = "";

			// Check if wave after defeated boss doesn't exist
			if( Program.RootScene.CurrentEnemyClan.Bosses.Count < SurvivalWaveContainer.UpcomingWave )
			{
				// With no member left to fight, the level is won and an empty list is set. Tick
				// then finds the wave fully spawned and dead at once and confirms it on its next
				// pass.
				ParentLevel.LevelWon = true;

				enemyList = new List<BaseEnemy>();
				return;
			}

			// Load wave data
			ClanMember actualEnemy = Program.RootScene.CurrentEnemyClan.FightingClan.ClanMembers[SurvivalWaveContainer.UpcomingWave - 1];

			// The opponent for a wave is clan member UpcomingWave - 1, e.g. UpcomingWave 3 picks
			// ClanMembers[2]; the HUD line shows name (player level/defense level).
			iconMessage =
				actualEnemy.PlayerName + " (" + actualEnemy.PlayerLevel + "/" + actualEnemy.DefenseLevel + ")";

			messageSurvival = Localization.Get( "quest_defeat_enemy_hero", new string[] { actualEnemy.PlayerName } );
			enemyList = SurvivalWaveContainer.GetUpcomingGuildWave();

			DifficultyType difficultyMode = UnitHelper.DetermineDifficultyType( ParentLevel.Player.Level, SurvivalWaveContainer.CurrentWaveLevel );

			ParentLevel.MessageQueue.Enqueue( StandardEffects.QuestGivenEffect( messageSurvival ) );

			SurvivalWaveContainer.UpdateChests();

			var gameScene = Program.OverrideScene as GameScene;
			if( gameScene != null )
			{
				gameScene.PlayerHud.SetDifficultyStatus( iconMessage, difficultyMode );
				// Portraits are indexed one lower than members: UpcomingWave 3 shows
				// PortraitNames[1].
				gameScene.PlayerHud.SetLevelInfoIcon( Program.RootScene.CurrentEnemyClan.PortraitNames[SurvivalWaveContainer.UpcomingWave-2] );
			}
		}

		private void CleanUpForNextWave()
		{
			// Clean
			timeSinceLastWave = 0.0f;
			timeSinceLastSpawn = 0.0f;

			generatedQuest = false;
			// Tick does not read the list again until a new wave is loaded.
			enemyList = null;

			waveSpawned = false;
			spawnedEnemyCount = 0;
			waveKillConfirmed = false;
		}

		#endregion

		#region Save & Load

		public override void LoadFromXml(XmlNode node, XmlInfo info)
		{
			base.LoadFromXml( node, info );

			// The container is resolved as a reference in a finished callback rather than inline;
			// if the node has no such child, the container made by the constructor stays.
			info.AddFinishedCallback( ( XmlInfo infoBeta ) =>
			{
				XmlNode survivalWaveContainerNode = node.GetChild( SurvivalWaveContainerProperty, false );
				if( survivalWaveContainerNode != null )
				{
					SurvivalWaveContainer = infoBeta.ReferenceFromXml<SurvivalWaveContainer>( survivalWaveContainerNode );
				}
			} );
		}

		public override XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
		{
			XmlNode node = base.SaveToXml( parentNode, info );

			// Saved as a reference through the same deferred callback, and skipped when the
			// container is null.
			info.AddFinishedCallback( ( XmlInfo infoBeta ) =>
			{
				if( SurvivalWaveContainer != null )
				{
					infoBeta.ReferenceToXml<SurvivalWaveContainer>( node, SurvivalWaveContainerProperty, SurvivalWaveContainer );
				}
			} );

			return node;
		}

		public override void GetPreloadData(PreloadData data)
		{
			base.GetPreloadData( data );

			// Clan fights also preload the enemy clan's level data and the portraits that
			// SpawnGuildWave shows.
			if( ParentLevel.MetaLevel.IsClanFight )
			{
				Program.RootScene.CurrentEnemyClan.PrepareStartLevel( ParentLevel.UnitBaseLevel, data );
				Program.RootScene.CurrentEnemyClan.PreloadPortraits( data );
			}
		}

		#endregion
	}
}
