namespace Soulcraft.Entities.Units.Player
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Globalization;
	using System.IO;
	using System.Linq;
	using static System.Math;
	using Android.Runtime;
	using Soulcraft.AI.States.Player;
	using Soulcraft.AttributeModifiers;
	using Soulcraft.Campaign;
	using Soulcraft.Campaign.Bet;
	using Soulcraft.Campaign.Challenges;
	using Soulcraft.Campaign.DailyQuests;
	using Soulcraft.ComboSystem;
	using Soulcraft.Controller;
	using Soulcraft.Effects;
	using Soulcraft.Engine;
	using Soulcraft.Engine.Achievements;
	using Delta.Utilities.Datatypes.AntiHack;
	using Soulcraft.Engine.FSM;
	using Soulcraft.Entities.Environment.LifeTimeEntities;
	using Soulcraft.Entities.Units.Enemies;
	using Soulcraft.Entities.Units.Skins.PetSkins;
	using Soulcraft.Entities.Units.Skins.PlayerSkins;
	using Soulcraft.Equipment;
	using Soulcraft.Helpers;
	using Soulcraft.Level;
	using Soulcraft.Multiplayer;
	using Soulcraft.Multiplayer.Events;
	using Soulcraft.Player;
	using Soulcraft.Quests;
	using Soulcraft.Quests.Events;
	using Soulcraft.Skills;
	using Soulcraft.Skills.Shapes;
	using Soulcraft.Social;
	using Soulcraft.Social.LadderSystem;
	using Soulcraft.Booster;
	using Soulcraft.Skills.ActiveSkills.PlayerSkills.Angel.ArmorSkills;
	using Soulcraft.Skills.ActiveSkills.PlayerSkills.Angel.MagicSkills;
	using Soulcraft.Skills.ActiveSkills.PlayerSkills.Angel.MovementSkills;
	using Soulcraft.Tutorial;
	using Soulcraft.UI;
	using Soulcraft.UI.Scenes;
	using Delta;
	using BralaVan;
	using Delta.Multimedia;
	using Delta.PhysicsEngine;
	using Delta.Rendering.Models;
	using Delta.UserInterface.I18n;
	using Delta.Utilities.Datatypes;
	using Delta.Utilities.Datatypes.Collisions;
	using Delta.Utilities.Helpers;
	using Delta.Utilities.Xml;
	using RandomHelper = Delta.Utilities.Helpers.RandomHelper;

	/// <summary>
	/// The abstract base player class
	/// </summary>
	[Preserve (AllMembers = true)]
	public abstract class BasePlayer : BaseUnit
	{
		#region Public Static Variables
		/// <summary>
		/// The maximum potion count
		/// </summary>
		public static readonly int MaxPotionCount = 5;
		
		/// <summary>
		/// The maximum sale shop item count
		/// </summary>
		public static readonly int MaxSaleShopItemCount = 6;

		/// <summary>
		/// The default potion count
		/// </summary>
		public static readonly int DefaultPotionCount = 0;

		/// <summary>
		/// The auto select unit cone
		/// </summary>
		public static readonly float AutoSelectUnitCone = 180.0f;
		
		/// <summary>
		/// The maximum hearts
		/// </summary>
		public static readonly int MaxHearts = 3;
		#endregion

		#region Private Static Variables
		/// <summary>
		/// The xml property of experience
		/// </summary>
		private const string ExperienceProperty = "Experience";

		/// <summary>
		/// The xml property of souls
		/// </summary>
		private const string SoulsProperty = "Souls";

		/// <summary>
		/// The xml property of collected souls
		/// </summary>
		private const string CollectedSoulsProperty = "CollectedSouls";

		/// <summary>
		/// The xml property of item list
		/// </summary>
		private const string ItemListProperty = "ItemList";

		/// <summary>
		/// The xml property of shop item list
		/// </summary>
		private const string ShopItemListProperty = "ShopItemList";

		/// <summary>
		/// The xml property of random shop item list
		/// </summary>
		private const string RandomShopItemListProperty = "RandomShopItemList";

		/// <summary>
		/// The xml property of free refresh count
		/// </summary>
		private const string FreeRefreshCountProperty = "FreeRefreshCount";

		/// <summary>
		/// The xml property of potions
		/// </summary>
		private const string PotionsProperty = "Potions";

		/// <summary>
		/// The xml property of used potions
		/// </summary>
		private const string UsedPotionsProperty = "UsedPotions";

		/// <summary>
		/// The xml property of killed enemies
		/// </summary>
		private const string KilledEnemiesProperty = "KilledEnemies";

		/// <summary>
		/// The xml property of current location
		/// </summary>
		private const string CurrentLocationProperty = "CurrentLocation";

		/// <summary>
		/// The xml property of winning streak count
		/// </summary>
		private const string WinningStreakCountProperty = "WinningStreak";

		/// <summary>
		/// The xml property of challenge location
		/// </summary>
		private const string ChallengeLocationProperty = "ChallengeLocation";

		/// <summary>
		/// The xml property of challenge level
		/// </summary>
		private const string ChallengeLevelProperty = "ChallengeLevel";

		/// <summary>
		/// The xml property of skill list
		/// </summary>
		private const string SkillListProperty = "SkillList";

		/// <summary>
		/// The xml property of owned skill list
		/// </summary>
		private const string OwnedSkillListProperty = "OwnedSkillList";

		/// <summary>
		/// The xml property of equipped skin
		/// </summary>
		private const string EquippedSkinProperty = "EquippedSkin";

		/// <summary>
		/// The xml property of equipped pet
		/// </summary>
		private const string EquippedPetProperty = "EquippedPet";

		/// <summary>
		/// The xml property of owned locations
		/// </summary>
		private const string OwnedLocationsProperty = "OwnedLocations";

		/// <summary>
		/// The xml property of the tutorial state
		/// </summary>
		private const string TutorialStateProperty = "TutorialState";

		/// <summary>
		/// The xml property of revive available
		/// </summary>
		private const string ReviveAvailableProperty = "ReviveAvailable";

		/// <summary>
		/// The xml property of free chest count
		/// </summary>
		private const string FreeChestCountProperty = "FreeChestCount";

		/// <summary>
		/// The xml property of force unlocked
		/// </summary>
		private const string ForceUnlockProperty = "ForceUnlock";

		/// <summary>
		/// The last quest index
		/// </summary>
		private const string LastQuestIndexProperty = "LastQuestIndex";

		/// <summary>
		/// The last custom index
		/// </summary>
		private const string LastCustomIndexProperty = "LastCustomIndex";

		/// <summary>
		/// The last level id
		/// </summary>
		private const string LastLevelIdProperty = "LastSelectedLevelId";

		/// <summary>
		/// The last difficulty property
		/// </summary>
		private const string LastDifficultyProperty = "LastSelectedDifficulty";

		/// <summary>
		/// The current campaign level property
		/// </summary>
		private const string CurrentCampaignLevelProperty = "CurrentCampaignLevel";

		/// <summary>
		/// The skipped campaign levels property
		/// </summary>
		private const string SkippedCampaignLevelsProperty = "SkippedCampaignLevels";

		/// <summary>
		/// The light essence property
		/// </summary>
		private const string LightEssenceProperty = "Light";

		/// <summary>
		/// The fire essence property
		/// </summary>
		private const string FireEssenceProperty = "Fire";

		/// <summary>
		/// The earth essence property
		/// </summary>
		private const string EarthEssenceProperty = "Earth";

		/// <summary>
		/// The water essence property
		/// </summary>
		private const string WaterEssenceProperty = "Water";

		/// <summary>
		/// The air essence property
		/// </summary>
		private const string AirEssenceProperty = "Air";

		/// <summary>
		/// The collected essences property
		/// </summary>
		private const string CollectedEssencesProperty = "CollectedEssences";

		/// <summary>
		/// The mythical shop item list property
		/// </summary>
		private const string MythicalShopItemListProperty = "MythicalShopItemList";

		/// <summary>
		/// The block reset time property
		/// </summary>
		private const string BlockResetTimeStampProperty = "BlockResetTimeStamp";

		/// <summary>
		/// The next block level property
		/// </summary>
		private const string NextBlockIdProperty = "NextBlockId";

		/// <summary>
		/// The quest refresh time property
		/// </summary>
		private const string QuestRefreshTimeStampProperty = "QuestRefreshTimeStamp";

		/// <summary>
		/// The difficulty slots property
		/// </summary>
		private const string DifficultySlotsProperty = "DifficultySlots";

		/// <summary>
		/// The menu health property
		/// </summary>
		private const string MenuHealthProperty = "MenuHealth";

		/// <summary>
		/// The time of menu health property
		/// </summary>
		private const string TimeOfMenuHealthProperty = "MenuHealthTimestamp";

		/// <summary>
		/// The number of recoveries property
		/// </summary>
		private const string NumberRecoveriesProperty = "Recoveries";

		/// <summary>
		/// The recovery reset date property
		/// </summary>
		private const string RecoveryResetDateProperty = "RecoveryReset";

		/// <summary>
		/// The played levels this day property
		/// </summary>
		private const string PlayedLevelsThisDayProperty = "PlayedLevels";

		/// <summary>
		/// The unlocked chapters property
		/// </summary>
		private const string UnlockedChaptersProperty = "UnlockedChapters";

		/// <summary>
		/// The hearts property
		/// </summary>
		private const string HeartsProperty = "Hearts";

		/// <summary>
		/// The hearts regain timer property
		/// </summary>
		private const string HeartsRegainTimerProperty = "HeartsRegainTimer";

		/// <summary>
		/// The highest level played property
		/// </summary>
		private const string HighestLevelPlayedProperty = "HighestLevelPlayed";

		/// <summary>
		/// The defence unit list property
		/// </summary>
		private const string DefenceUnitListProperty = "DefenceUnitList";

		/// <summary>
		/// The win statistic property
		/// </summary>
		private const string WinStatisticProperty = "WinStatistic";

		/// <summary>
		/// The highest campaign difficulty property
		/// </summary>
		private const string HighestCampaignDifficultyProperty = "HighestDifficulty";

		/// <summary>
		/// The current campaign difficulty property
		/// </summary>
		private const string CurrentCampaignDifficultyProperty = "CurrentDifficulty";

		/// <summary>
		/// The locked custom locations property
		/// </summary>
		private const string LockedCustomLocationsProperty = "LockedCustomLocations";

		/// <summary>
		/// The locked custom timer property
		/// </summary>
		private const string LockedCustomTimerProperty = "LockedCustomReset";

		/// <summary>
		/// The daily quest refresh count property
		/// </summary>
		private const string DailyQuestRefreshCountProperty = "DailyQuestRefreshCount";

		/// <summary>
		/// The free potions claimed property
		/// </summary>
		private const string FreePotionsClaimedProperty = "FreePotionsClaimed";

		/// <summary>
		/// The challenge is free property
		/// </summary>
		private const string ChallengeIsFreeProperty = "ChallengeIsFree";

		/// <summary>
		/// The free presentation count property
		/// </summary>
		private const string ChallengeCreationCountProperty = "ChallengeCreationCount";

		/// <summary>
		/// The properties of the hero form, the boosters and the social defence
		/// </summary>
		private const string ShapeIdProperty = "ShapeId";
		private const string CurrentFreeHeroProperty = "CurrentFreeHero";
		private const string BackupShapeProperty = "BackupShape";
		private const string BoosterProperty = "Booster";
		private const string ShowCampaignCompletedPopupProperty = "ShowCampaignCompletedPopup";
		private const string LastClanMessageTimeStampProperty = "LastClanMessage";
		private const string DefenseLevelProperty = "DefenseLevel";
		private const string DefensePointsProperty = "DefensePoints";
		private const string DefenseRefreshCountProperty = "DefenseRefreshCount";
		private const string OwnedDefenseWaveCountProperty = "OwnedDefenseWaves";
		private const string SocialModePotionsProperty = "SocialModePotions";
		private const string DefenseUnitListProperty = "DefenseUnitList";
		private const string DefenseShopUnitListProperty = "DefenseShopUnitList";
		#endregion

		#region Private Static Constants
		/// <summary>
		/// The selection material rotation speed
		/// </summary>
		private const float SelectionMaterialRotationSpeed = 100.0f;
		
		/// <summary>
		/// The heart regain time
		/// </summary>
		private const int HeartRegainTime = 55;
		#endregion

		#region Private Variables
		/// <summary>
		/// Whether the mythical shop items's prices are already updated or not
		/// </summary>
		private bool mythicalGoldPricesUpdated;

		/// <summary>
		/// The mythical shop items
		/// </summary>
		private IList<Item> mythicalShopItems;

		/// <summary>
		/// The sariels offered item
		/// </summary>
		private Item sarielsItemOffer;

		/// <summary>
		/// The available potions
		/// </summary>
		private int potions;
		#endregion

		#region Public Class Properties
		#region Player Values
		/// <summary>
		/// The experience
		/// </summary>
		public SecureLong Experience
		{
			get;
			set;
		}

		/// <summary>
		/// The required amount of experience for next level
		/// </summary>
		public SecureLong ExperienceOfNextLevel
		{
			get;
			private set;
		}

		/// <summary>
		/// The experience gained at this level
		/// </summary>
		public SecureLong LevelExperience
		{
			get;
			set;
		}

		/// <summary>
		/// The souls
		/// </summary>
		public SecureLong Souls
		{
			get;
			set;
		}

		/// <summary>
		/// The collected souls
		/// </summary>
		public SecureLong CollectedSouls
		{
			get;
			private set;
		}

		/// <summary>
		/// The souls collected at this level
		/// </summary>
		public SecureLong LevelSouls
		{
			get;
			set;
		}

		/// <summary>
		/// The gold gained at this level
		/// </summary>
		public SecureLong LevelGold
		{
			get;
			set;
		}
		#endregion

		#region Equipment Values and Handling
		/// <summary>
		/// Gets the available random shop items
		/// </summary>
		public IList<Item> RandomShopItems
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets or sets the available shop items
		/// </summary>
		public IList<Item> ShopItems
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets or sets the available mythical shop items
		/// </summary>
		public IList<Item> MythicalShopItems
		{
			// Prices are refreshed lazily once per assigned list. The flag is reset only by
			// assigning a new list, not by Clear or Add on the existing one.
			get
			{
				// Update Prices
				if (!mythicalGoldPricesUpdated)
				{
					foreach (Item item in mythicalShopItems)
					{
						item.UpdatePricesFromLevel(item.Level, item.BuffList.Count);
					}
					mythicalGoldPricesUpdated = true;
				}
			
				return mythicalShopItems;
			}
			
			private set
			{
				mythicalGoldPricesUpdated = false;
				mythicalShopItems = value;
			}
		}

		/// <summary>
		/// Gets or sets the available medium shop items
		/// </summary>
		public IList<Item> MediumShopItems
		{
			get;
			private set;
		}

		/// <summary>
		/// The number of refreshes the first time
		/// </summary>
		public int FreeRefreshCount
		{
			get;
			set;
		}

		/// <summary>
		/// The number of free chests
		/// </summary>
		public int FreeChestCount
		{
			get;
			set;
		}

		/// <summary>
		/// Whether the players offer needs to be updated when returning to the shop scene or not
		/// </summary>
		public bool GenerateOffer
		{
			get;
			set;
		}

		/// <summary>
		/// Whether the players chest-item offer needs to be updated when returning to the shop scene or not
		/// </summary>
		public bool GenerateChestOffer
		{
			get;
			set;
		}
		
		/// <summary>
		/// Whether Saeils offer was already purchased or not
		/// </summary>
		public bool SarielsOfferPurchased
		{
			get;
			set;
		}
		
		/// <summary>
		/// Gets or sets the Saeils item offer
		/// </summary>
		public Item SarielsItemOffer
		{
			get
			{
				return sarielsItemOffer;
			}

			set
			{
				sarielsItemOffer = value;
			}
		}
		#endregion

		#region Special Inventory Used by Heroes
		/// <summary>
		/// The special hero inventory
		/// </summary>
		public Inventory Inventory
		{
			get;
			private set;
		}
		#endregion

		#region Potions Values
		/// <summary>
		/// Gets or sets the available potions
		/// </summary>
		public int Potions
		{
			get
			{
				return potions;
			}

			set
			{
				potions = value;
				
				// Capped at MaxPotionCount (5). Larger values are cut to 5, and there is no lower
				// bound.
				if (potions > MaxPotionCount)
				{
					potions = MaxPotionCount;
				}
			}
		}

		/// <summary>
		/// The amount of used potions from the start of the profile
		/// </summary>
		public int UsedPotions
		{
			get;
			private set;
		}
		#endregion
		#endregion

		#region Statistic Values
		/// <summary>
		/// The number of killed enemies at this level
		/// </summary>
		public int LevelKilledEnemies
		{
			get;
			set;
		}

		/// <summary>
		/// The number of killed enemies
		/// </summary>
		public long KilledEnemies
		{
			get;
			set;
		}

		/// <summary>
		/// The number of dealed damage
		/// </summary>
		public long DealedDamage
		{
			get;
			set;
		}
		#endregion

		#region Public Class Attributes
		#region Indicators
		/// <summary>
		/// Whether the unit is playing this level at the moment or not
		/// </summary>
		public bool IsIngame
		{
			get
			{
				return Program.OverrideScene is GameScene;
			}
		}
		#endregion

		#region Sounds
		/// <summary>
		/// The name of the take experience sounds
		/// </summary>
		public string[] TakeExperienceSoundNames
		{
			get;
			protected set;
		}

		/// <summary>
		/// The name of the take souls sound
		/// </summary>
		public string TakeSoulsSoundName
		{
			get;
			protected set;
		}

		/// <summary>
		/// The name of the step sound
		/// </summary>
		public string[] StepSoundNames
		{
			get;
			protected set;
		}

		/// <summary>
		/// The name of the critical health sound
		/// </summary>
		public string CriticalHealthSoundName
		{
			get;
			protected set;
		}

		/// <summary>
		/// The name of the skill change sound
		/// </summary>
		public string ChangeSkillSoundName
		{
			get;
			protected set;
		}
		#endregion

		#region Controls
		/// <summary>
		/// Whether the player is in demo mode or not
		/// </summary>
		public bool DemoMode
		{
			get;
			set;
		}

		/// <summary>
		/// Whether the unit is AI controlled or not
		/// </summary>
		[Browsable (false)]
		public bool AIControlled
		{
			get
			{
				// The override wins: AI control is active only while it is off.
				return !OverrideAI && aiControlled;
			}

			set
			{
				aiControlled = value;

				// Leaving AI control sends the state machine back to idle.
				if (!aiControlled && fsm != null)
				{
					fsm.State = (int)UnitAIStates.Idle;
				}
			}
		}

		/// <summary>
		/// Whether the AI controll should be overriden or not
		/// </summary>
		[Browsable (false)]
		public bool OverrideAI
		{
			get
			{
				return overrideAI;
			}

			set
			{
				// Toggling the override resets the state machine to idle, but only when the value
				// actually changes.
				if (overrideAI != value && fsm != null)
				{
					fsm.State = (int)UnitAIStates.Idle;
				}

				overrideAI = value;
			}
		}

		/// <summary>
		/// Whether the player should stay static
		/// </summary>
		public bool DisableControls
		{
			get;
			set;
		}
		#endregion
		
		#region Quests
		/// <summary>
		/// Gets the quest manager
		/// </summary>
		[Browsable (false)]
		public QuestManager QuestManager
		{
			get;
			private set;
		}
		#endregion
		#endregion

		#region Public Class Attributes
		#region Level
		/// <summary>
		/// The amount of potions used in this level
		/// </summary>
		public int UsedPotionsInLevel
		{
			get;
			private set;
		}

		/// <summary>
		/// The hero level at the start of the level
		/// </summary>
		public int LevelStartLevel
		{
			get;
			private set;
		}

		/// <summary>
		/// The experience at the start of the level
		/// </summary>
		public SecureLong LevelStartExperience
		{
			get;
			private set;
		}
		#endregion 

		#region Weapon
		/// <summary>
		/// Gets the hand bone id
		/// </summary>
		public int HandBoneId
		{
			get
			{
				return handBoneId;
			}
		}
		#endregion
		#endregion
		
		#region Private Class Variables
		#region AI Values
		/// <summary>
		/// Whether the unit is AI controlled or not
		/// </summary>
		private bool aiControlled;

		/// <summary>
		/// Whether the AI controll should be overriden or not
		/// </summary>
		private bool overrideAI;
		#endregion

		#region Item
		/// <summary>
		/// The bonus from the level that will be applied to the hero
		/// </summary>
		public List<Item> LevelItemRewards;
		#endregion

		#region Revive
		/// <summary>
		/// Whether the player has a free revive or not
		/// </summary>
		public bool HasFreeRevive
		{
			get;
			set;
		}
		#endregion

		#region Skills
		/// <summary>
		/// The owned skill systems
		/// </summary>
		public HashSet<Type> OwnedSkillSet;
		#endregion

		#region Skins
		/// <summary>
		/// The equipped pet skin
		/// </summary>
		public BasePetSkin EquippedPetSkin;
		#endregion

		#region Statistic
		/// <summary>
		/// The experience numbers shown on the screen
		/// </summary>
		public UITextManager ExperienceNumbers
		{
			get;
			private set;
		}

		/// <summary>
		/// The soul numbers shown on the screen
		/// </summary>
		public UITextManager SoulNumbers
		{
			get;
			private set;
		}
		#endregion 

		#region Tutorial
		/// <summary>
		/// The reached tutorial state
		/// </summary>
		public MenuTutorialState TutorialState
		{
			get;
			set;
		}
		#endregion
		#endregion

		#region Character Information
		#region Locations
		/// <summary>
		/// Gets the owned locations
		/// </summary>
		public HashSet<string> OwnedLocationSet
		{
			get;
			private set;
		}
		
		/// <summary>
		/// Gets the owned locations' names
		/// </summary>
		public HashSet<string> LockedCustomLocationSet
		{
			get;
			private set;
		}
		#endregion
		
		#region Custom Value
		/// <summary>
		/// Gets or sets the claimable custom location
		/// </summary>
		public HashSet<string> ClaimableCustomLocation
		{
			get;
			set;
		}
		#endregion
		
		#region Level Up
		/// <summary>
		/// Whether the player leveled up last time or not
		/// </summary>
		public bool LeveledUp
		{
			get;
			set;
		}
		#endregion

		#region Quest Selection
		/// <summary>
		/// The quest selection
		/// </summary>
		public int LastQuestIndex
		{
			get;
			set;
		}

		/// <summary>
		/// The custom selection
		/// </summary>
		public int LastCustomIndex
		{
			get;
			set;
		}
		
		/// <summary>
		/// Gets or sets the selected level id
		/// </summary>
		public int LastSelectedLevelId
		{
			get
			{
				// Ids of 0 or below mean nothing was selected, and the getter reports level 1.
				if (lastSelectedLevelId > 0)
				{
					return lastSelectedLevelId;
				}
				return 1;
			}
			
			set
			{
				lastSelectedLevelId = value;
			}
		}
		
		/// <summary>
		/// Gets or sets the selected level id
		/// </summary>
		public int LastSelectedDifficultyLevel
		{
			get
			{
				if (lastSelectedDifficultyLevel > 0)
				{
					return lastSelectedDifficultyLevel;
				}
				// Without a stored choice, the difficulty follows the current hero level.
				return Level;
			}
			
			set
			{
				lastSelectedDifficultyLevel = value;
			}
		}
		#endregion

		#region Campaign Stuff
		/// <summary>
		/// The last solved campaign level in the current campaign
		/// </summary>
		public CampaignLevelMetaInfo LastSolvedCampaignLevel
		{
			get
			{
				return lastSolvedCampaignLevel;
			}
			
			set
			{
				CampaignLevelMetaInfo info = null;

				// An all-zero triple means no level has been solved yet. It is compared as
				// campaign 1, chapter 1, level 1.
				if (value.CampaignId == 0 && value.ChapterId == 0 && value.LevelId == 0)
				{
					info = new CampaignLevelMetaInfo();
					info.CampaignId = 1;
					info.ChapterId = 1;
					info.LevelId = 1;
				}
				else
				{
					info = value;
				}

				CampaignLevelMetaInfo shownInfo = value;

				// This one-shot flag is set by loading saves of version 119 to 120. It makes the
				// first assignment store the level before the given one.
				if (usePreviousCampaignLevel)
				{
					usePreviousCampaignLevel = false;
					shownInfo = CampaignManager.Instance.GetPrevious(info).MetaInfo;
				}
			
				// Progress only moves forward. An equal or earlier level leaves the stored level,
				// the level states and the journal untouched.
				int compare = lastSolvedCampaignLevel.Compare(info);

				if (compare < 0)
				{
					lastSolvedCampaignLevel = shownInfo;
					CampaignLevel followUp = CampaignManager.Instance.GetFollowUp(shownInfo);
					
					if (followUp != null)
					{
						CampaignManager.Instance.UpdateLevelStates(currentCampaignId, followUp.MetaInfo);
					}
					
					else if (IsCampaignFinished)
					{
						CampaignManager.Instance.SetLevelState(shownInfo, CampaignLevelState.Solved);
					}

					// Reloads the story entries for the new level and raises the journal flag that
					// UpdateJournal reports once.
					storySnippetIds = CampaignManager.Instance.GetStorySnippetIds(shownInfo);
					updateJournal = true;
				}
			}
		}

		/// <summary>
		/// Whether the campaign ist finished or not
		/// </summary>
		public bool IsCampaignFinished
		{
			get
			{
				return lastSolvedCampaignLevel.Compare(CampaignManager.Instance.GetFinalLevel().MetaInfo) == 0;
			}
		}

		/// <summary>
		/// The ids of the strory snippets the player already read
		/// </summary>
		public List<JournalEntry> StorySnippetIds
		{
			get
			{
				// Built lazily from the last solved level on first access.
				if (storySnippetIds == null)
				{
					storySnippetIds = CampaignManager.Instance.GetStorySnippetIds(lastSolvedCampaignLevel);
				}
				return storySnippetIds;
			}
		}
		
		/// <summary>
		/// Whether the journal should be updated or not
		/// </summary>
		public bool UpdateJournal
		{
			get
			{
				// Reading this property consumes the flag, so only the first reader after a change
				// sees true.
				if (updateJournal)
				{
					updateJournal = false;
					return true;
				}
				return updateJournal;
			}
		}
		#endregion

		#region Essences
		/// <summary>
		/// Gets the current owned essences
		/// </summary>
		public SecureLong[] Essences
		{
			get;
			protected set;
		}
		
		/// <summary>
		/// The amount of essences got in this level
		/// </summary>
		public SecureLong[] LevelEssences
		{
			get;
			protected set;
		}

		/// <summary>
		/// The amount of collected essences in total
		/// </summary>
		public SecureLong CollectedEssences
		{
			get;
			private set;
		}
		#endregion
		
		#region Quests
		/// <summary>
		/// The daily quests for the player
		/// </summary>
		public DailyQuest DailyQuests
		{
			get;
			set;
		}
		
		/// <summary>
		/// The current refresh count for the quests of the day
		/// </summary>
		public int DailyQuestRefreshCount
		{
			get;
			set;
		}
		#endregion

		#region Menu Values
		/// <summary>
		/// Gets all of the weak item types the player owns currently
		/// </summary>
		public List<EquipmentType> WeakItemTypes
		{
			get
			{
				// Create
				List<EquipmentType> weakItems = new List<EquipmentType>();
				
				// Item Types
				if (ItemHelper.IsItemWeak(Items[0], Level))
				{
					weakItems.Add(EquipmentType.Weapon);
				}
				if (ItemHelper.IsItemWeak(Items[1], Level))
				{
					weakItems.Add(EquipmentType.Amulet);
				}
				if (ItemHelper.IsItemWeak(Items[2], Level))
				{
					weakItems.Add(EquipmentType.Boots);
				}
				if (ItemHelper.IsItemWeak(Items[3], Level))
				{
					weakItems.Add(EquipmentType.Armor);
				}
				if (ItemHelper.IsItemWeak(Items[4], Level))
				{
					weakItems.Add(EquipmentType.Helmet);
				}
				if (ItemHelper.IsItemWeak(Items[5], Level))
				{
					weakItems.Add(EquipmentType.SecondaryGem);
				}

				// Potions
				if (Potions <= 0)
				{
					weakItems.Add(EquipmentType.Potion);
				}

				// Sort and Return
				return weakItems;
			}
		}

		/// <summary>
		/// The current health for the menu
		/// </summary>
		public float MenuHealth
		{
			get
			{
				return menuHealth;
			}

			set
			{
				// Menu health is a percentage held in 0 to 100. SelectionMaterialRotationSpeed
				// supplies the 100 here.
				menuHealth = MathHelper.Clamp(value, 0.0f, SelectionMaterialRotationSpeed);
			}
		}

		/// <summary>
		/// Whether the recovering of the health is fast or not
		/// </summary>
		public bool IsFastHealthRecovery
		{
			get;
			set;
		}

		/// <summary>
		/// The healing timer
		/// </summary>
		public float MenuHealthTimer
		{
			get;
			set;
		}

		/// <summary>
		/// The amount of menu health at the last update in seconds
		/// </summary>
		public DateTime TimeOfMenuHealthSave
		{
			get;
			set;
		}

		/// <summary>
		/// The count of recoveries in a day
		/// </summary>
		public int NumberOfRecoveries
		{
			get;
			set;
		}

		/// <summary>
		/// The number of played levels this day
		/// </summary>
		public int PlayedLevelsThisDay
		{
			get
			{
				return playedLevelsThisDay;
			}

			set
			{
				playedLevelsThisDay = value;
				// Full recovery time doubles with each level played today: 0 levels gives 30, 1
				// gives 60, and 3 gives 240.
				timeToFullRecovery = (float)Pow(2, playedLevelsThisDay - 1) * 60.0f;
			}
		}

		/// <summary>
		/// Gets the unlocked chapters in the campaign
		/// </summary>
		public int UnlockedChapters
		{
			get
			{
				return unlockedChapters;
			}
		}
		#endregion

		#region Defence
		/// <summary>
		/// The enemies, each with its level, that defend this player's level when others attack it
		/// in the social mode
		/// </summary>
		public List<DefenseEnemy> DefenseUnits { get; private set; }

		/// <summary>
		/// The enemies offered for the defence
		/// </summary>
		public List<DefenseEnemy> DefenseShopUnits { get; private set; }

		/// <summary>
		/// The difficulty of the level others play against this player's defence
		/// </summary>
		public int DefenseLevel { get; set; }

		/// <summary>
		/// The points that defence enemies and social potions are bought with
		/// </summary>
		public SecureLong DefensePoints { get; set; }

		/// <summary>
		/// How often the offered defence enemies may still be exchanged for free
		/// </summary>
		public int DefenseRefreshCount { get; set; }

		/// <summary>
		/// How many waves of defence enemies the player owns
		/// </summary>
		public int OwnedDefenseWaveCount { get; set; }

		/// <summary>
		/// The potions bought for the social mode; each makes the next one dearer
		/// </summary>
		public int SocialModePotions { get; set; }

		/// <summary>
		/// The time of the newest clan message the player has read
		/// </summary>
		public DateTime LastClanMessageTimeStamp { get; set; }

		/// <summary>
		/// The character's id within its account: its place in the account's character list, or
		/// -1 for a player of no loaded account
		/// </summary>
		public int PlayerId
		{
			get
			{
				return Program.RootScene != null && Program.RootScene.AccountData != null ?
					Program.RootScene.AccountData.CharacterList.IndexOf(this) : -1;
			}
		}

		/// <summary>
		/// The result of the player's last survival game, if any
		/// </summary>
		public DailyChallengeFriend SurvivalResult { get; set; }
		#endregion

		#region Shapes and Boosters
		/// <summary>
		/// The hero form the player plays; UpdateShape gives the player its skin and skills
		/// </summary>
		public SkinId ShapeId { get; set; }

		/// <summary>
		/// The hero form lent to the player for free
		/// </summary>
		public SkinId CurrentFreeHero { get; set; }

		/// <summary>
		/// The name of the hero form kept aside when the free hero changed, or "" for none
		/// </summary>
		public string BackupShape { get; set; }

		/// <summary>
		/// The boosters equipped for the next level, by essence type - 1
		/// </summary>
		public bool[] Booster { get; private set; }

		/// <summary>
		/// The boosters working in the running level, by essence type - 1
		/// </summary>
		public bool[] BoosterIngame { get; private set; }

		public bool IsAnyBoosterEquipped
		{
			get { return BoosterHelper.IsAnyBoosterEquipped(this); }
		}

		/// <summary>
		/// The level of the shop's offer in each item slot, by equipment type; 0 for an empty slot
		/// </summary>
		public int[] ItemStoreLevels
		{
			get
			{
				int[] levels = new int[Items.Length];
				foreach (Item item in ShopItems)
				{
					levels[(int)item.Type] = Max(levels[(int)item.Type], item.Level);
				}
				return levels;
			}
		}

		/// <summary>
		/// Set for a new or changed character, so pages that depend on it rebuild once
		/// </summary>
		public bool CharacterChange { get; set; }

		/// <summary>
		/// Set while the recommendations must be made again
		/// </summary>
		public bool CreateRecommendations { get; set; }

		/// <summary>
		/// Set when the player chose to go on without the recommendations
		/// </summary>
		public bool SkipRecommendations { get; set; }

		/// <summary>
		/// Cleared once the player saw that the campaign is completed
		/// </summary>
		public bool ShowCampaignCompletedPopup { get; set; }

		/// <summary>
		/// Gives the player the skin and the four skills of its hero form
		/// </summary>
		public void UpdateShape()
		{
			EquippedSkin = ShapeManager.Instance.GetSkinFromSkinId(ShapeId);
			ShapeData data = ShapeManager.Instance.GetShapeData(ShapeId);
			if (data != null)
			{
				foreach (string skillName in new[] { data.WeaponSkillName, data.MagicSkillName, data.ArmorSkillName, data.MovementSkillName })
				{
					Type skillType = ShapeManager.Instance.ToClassType(skillName);
					if (skillType != null)
					{
						SkillSystem.AddSkill((ActiveSkill)Activator.CreateInstance(skillType));
					}
				}
				SkillSystem.SelectSkill(EquipmentType.Weapon);
			}
		}

		/// <summary>
		/// Equips the boosters the account owns for good; they are equipped again after each level
		/// </summary>
		public void SetPermanentBoosters(bool[] permanentBoosters)
		{
			this.permanentBoosters = permanentBoosters;
			for (int i = 0; i < Booster.Length && i < permanentBoosters.Length; i++)
			{
				Booster[i] |= permanentBoosters[i];
			}
		}
		private bool[] permanentBoosters;
		#endregion

		#region Level Progress
		/// <summary>
		/// The highest level of the campaign the player played
		/// </summary>
		public int HighestLevelPlayed
		{
			get;
			set;
		}
		#endregion

		#region Map
		/// <summary>
		/// Gets the currently available hearts of the player
		/// </summary>
		public int Hearts
		{
			get
			{
				return hearts;
			}
		}
		#endregion

		#region Notifications
		/// <summary>
		/// Whether the player won the last 3 difficulties or not
		/// </summary>
		public bool[] WinStatistic
		{
			get;
			set;
		}

		/// <summary>
		/// The highest difficulty the player played in the campaign
		/// </summary>
		public int HighestCampaignDifficulty
		{
			get;
			set;
		}

		/// <summary>
		/// The current difficulty the player plays in the campaign
		/// </summary>
		public int CurrentCampaignDifficulty
		{
			get;
			set;
		}

		/// <summary>
		/// The unlock array for the quest-slot-locks
		/// </summary>
		public bool[] QuestDifficultySlots
		{
			get
			{
				return questDifficultySlots;
			}
			
			set
			{
				questDifficultySlots = value;
			}
		}

		/// <summary>
		/// Whether notification should be shown for the daily quests or not
		/// </summary>
		public bool IsDailyQuestReset
		{
			get;
			set;
		}

		/// <summary>
		/// Whether notification should be shown for the challenge quests or not
		/// </summary>
		public bool IsTargasQuestReset
		{
			get;
			set;
		}

		/// <summary>
		/// Whether the player claimed their free potions or not
		/// </summary>
		public bool FreePotionsClaimed
		{
			get;
			set;
		}
		#endregion
		
		#region Challenges
		/// <summary>
		/// The challenge quest
		/// </summary>
		public ChallengeQuest Challenge
		{
			get;
			set;
		}

		/// <summary>
		/// Whether the next challenge is free or not
		/// </summary>
		public bool ChallengeIsFree
		{
			get;
			set;
		}

		/// <summary>
		/// The presentations count of the currently active or next challenge
		/// </summary>
		public int ChallengeCreationCount
		{
			get;
			set;
		}

		/// <summary>
		/// The bet quest chain of the player
		/// </summary>
		public BetQuest BetQuest
		{
			get;
			set;
		}

		/// <summary>
		/// How often a bet quest chain was created
		/// </summary>
		public int BetCreationCount
		{
			get;
			set;
		}
		#endregion

		#region Combo
		/// <summary>
		/// The combo system of the player
		/// </summary>
		public Combo ComboSystem
		{
			get;
			set;
		}

		/// <summary>
		/// The selected custom bonus type
		/// </summary>
		public RewardType CustomBonusSelectionType
		{
			get;
			set;
		}
		#endregion

		#region Level Up
		/// <summary>
		/// The XP sound event.
		/// </summary>
		protected string levelUpSoundName;

		/// <summary>
		/// The sound played when XP grabbed.
		/// </summary>
		private string addSoulSoundName;
		#endregion 

		#region Campaign Stuff
		#region Indicators
		/// <summary>
		/// Whether the previous campaign level instead of the current one should be used on loading or not
		/// </summary>
		private bool usePreviousCampaignLevel;
		#endregion

		#region Values
		/// <summary>
		/// The last selected level id
		/// </summary>
		private int lastSelectedLevelId;

		/// <summary>
		/// The last selected difficulty
		/// </summary>
		private int lastSelectedDifficultyLevel;

		/// <summary>
		/// Gets the current campaign instance id
		/// </summary>
		protected int currentCampaignId;

		/// <summary>
		/// The last solved campaign level
		/// </summary>
		private CampaignLevelMetaInfo lastSolvedCampaignLevel;

		/// <summary>
		/// The scripted story end indices
		/// </summary>
		private List<JournalEntry> storySnippetIds;

		/// <summary>
		/// Whether the journal needs to be updated when returning to the main menu or not
		/// </summary>
		private bool updateJournal;

		/// <summary>
		/// The id of the next campaign block
		/// </summary>
		private int nextBlockId;

		/// <summary>
		/// The time stamp of the next block reset
		/// </summary>
		private DateTime nextBlockResetTimeStamp;

		/// <summary>
		/// The level ids of the campaign blocks
		/// </summary>
		private List<int> campaignBlockIds;

		/// <summary>
		/// The time of the last quest refresh
		/// </summary>
		private DateTime questRefreshTime;

		/// <summary>
		/// The time of the last custom location refresh
		/// </summary>
		private DateTime customRefreshTime;
		#endregion
		#endregion

		#region Menu Values
		/// <summary>
		/// The current health in %
		/// </summary>
		private float menuHealth;

		/// <summary>
		/// The number of serries levels this day
		/// </summary>
		private int playedLevelsThisDay;

		/// <summary>
		/// The unlocked chapters in the campaign
		/// </summary>
		private int unlockedChapters;
		
		/// <summary>
		/// The difficulty difficultySlots which are already locked
		/// </summary>
		private bool[] questDifficultySlots;

		/// <summary>
		/// The seconds until the menu health is fully recovered
		/// </summary>
		private float secondsFullRecover;

		/// <summary>
		/// The saved seconds until the menu health is fully recovered
		/// </summary>
		private float secondsFullRecoverSave;

		/// <summary>
		/// The date when the recoveries are reset
		/// </summary>
		private DateTime recoveryResetDate;

		/// <summary>
		/// The time to the full recovery
		/// </summary>
		private float timeToFullRecovery;

		/// <summary>
		/// The currently available hearts
		/// </summary>
		private int hearts;

		/// <summary>
		/// The start time of the heart regain timer
		/// </summary>
		private DateTime startHeartTimer;

		/// <summary>
		/// Whether the health was already set at the start or not
		/// </summary>
		private bool isHealthSetAtStart;
		#endregion

		#region Publics
		/// <summary>
		/// Is the effect that currently visible due to the auto targeting
		/// </summary>
		protected EditorEffect selectionEffect;

		/// <summary>
		/// The selection highlighting material rotation
		/// </summary>
		private float selectionMaterialRotation;
		#endregion

		#region Win Animation
		/// <summary>
		/// Whether the winning animation should be played or not
		/// </summary>
		private bool playWinningAnimation;

		/// <summary>
		/// The time until the winning animation is played
		/// </summary>
		private float playWinningAnimationTime;
		#endregion

		#region Physics
		/// <summary>
		/// The wind force field
		/// </summary>
		private ExplosionForceField windForceField;

		/// <summary>
		/// The physical body
		/// </summary>
		private PhysicsBody physicalBody;
		#endregion

		#region Soundtrack
		/// <summary>
		/// The play loop sound event.
		/// </summary>
		private Delta.Multimedia.Sound stepSound;

		/// <summary>
		/// The critical health sound.
		/// </summary>
		private Delta.Multimedia.Sound criticalHealthSound;
		#endregion
		#endregion

		#region Public Class Methods
		#region Constructor
		/// <summary>
		/// Initializes a new instance of the <see cref="BasePlayer"/> class.
		/// </summary>
		public BasePlayer () :
			this ("BasePlayer", Vector.Zero, Vector.Zero)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="BasePlayer"/> class.
		/// </summary>
		/// <param name="setName">The name of the new game object.</param>
		/// <param name="setPosition">The position of the new game object.</param>
		public BasePlayer (string setName, Vector setPosition) :
			this (setName, setPosition, Vector.Zero)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="BasePlayer"/> class.
		/// </summary>
		/// <param name="setName">The name of the new game object.</param>
		/// <param name="setPosition">The position of the new game object.</param>
		/// <param name="setOrientation">The initial orientation.</param>
		public BasePlayer (string setName, Vector setPosition, Vector setOrientation) :
			base (setName, setPosition, setOrientation)
		{
			// Core Attributes
			IsGlobal = true;
			BaseLevel = Level = 1;

			LevelStartLevel = 0;
			LevelStartExperience = 0;
			
			Team = UnitTeam.Player;

			// Statistic
			DealedDamage = 0;
			KilledEnemies = 0;
			UsedPotions = 0;
			CollectedSouls = 0;

			// Speed
			MoveSpeed = BaseMoveSpeed = BaseMoveSpeed * 4.0f;
			
			// Treatments
            TutorialState = MenuTutorialState.Finished;

			// Items
			Items = new Item[8];

			// Shop Items
			RandomShopItems = new List<Item>();
			OwnedSkillSet = new HashSet<Type>();
			OwnedLocationSet = new HashSet<string>();
			ClaimableCustomLocation = new HashSet<string>();
			LockedCustomLocationSet = new HashSet<string>();
			ShopItems = new List<Item>();
			MythicalShopItems = new List<Item>();
			MediumShopItems = new List<Item>();
			DefenseUnits = new List<DefenseEnemy>();
			DefenseShopUnits = new List<DefenseEnemy>();
			DefenseLevel = 1;
			DefensePoints = 0;
			BackupShape = "";
			Booster = new bool[5];
			BoosterIngame = new bool[5];
			CharacterChange = true;
			CreateRecommendations = true;
			ShowCampaignCompletedPopup = true;
			FreeRefreshCount = 0;
			GenerateOffer = false;
			GenerateChestOffer = true;
			FreeChestCount = 0;

			// Initializations
			weaponDrawMatrix = Matrix.Identity;
			
			ShowWeapon = true;
			slashVisible = false;

			// Finite State Machine
			fsm = new StateMachine (this);
			fsm.Add ((int)UnitAIStates.Idle, new PlayerIdleState (this));
			fsm.Add ((int)UnitAIStates.Walk, new PlayerWalkState (this));
			fsm.Add ((int)UnitAIStates.Attack, new PlayerAttackState (this));

			// Inventory
			Inventory = new Inventory (this);
			
			// Level Items
			LevelItemRewards = new List<Item>();
			
			// Rotation
			selectionMaterialRotation = 0;
			
			// Sounds
			healingSoundName = "status_healing";
			TakeExperienceSoundNames = new string[] { "points1", "points2", "points3" };
			TakeSoulsSoundName = "general_skill_level_up";
            StepSoundNames = new string[] { "steploop1", "steploop2", "steploop3" };
			stepSound = null;
            CriticalHealthSoundName = "general_critical_health";
			criticalHealthSound = null;
			ChangeSkillSoundName = "menu_item_drag";

			// Bloodsounds
            BloodSoundNames = new string[] { "blood1", "", "blood2", "", "blood3", "", "blood4", "" };

			// Essences
			Essences = new SecureLong[5];
			LevelEssences = new SecureLong[5];
			
			// Base Location
			OwnedLocationSet.Add ("China");

			// Campaign Stuff
			currentCampaignId = 1;
			usePreviousCampaignLevel = false;
			lastSolvedCampaignLevel = new CampaignLevelMetaInfo();
			lastSolvedCampaignLevel.CampaignId = 0;
			lastSolvedCampaignLevel.ChapterId = 0;
			lastSolvedCampaignLevel.LevelId = 0;
			updateJournal = true;

			// Level Progress
			HighestLevelPlayed = 0;

			// Shop
			addSoulSoundName = "bling_1";
			levelUpSoundName = "";
			
			// Quests
			DailyQuests = new DailyQuest();
			DailyQuestRefreshCount = 0;
			
			// Campaign Times
			nextBlockId = 6;
			nextBlockResetTimeStamp = DateTime.UtcNow;
			// The block ids are sorted, so the first block is the smallest entry, 6.
			int[] campaignBlocks = { 6, 10, 14, 17, 20, 23, 25, 27, 30 };
			campaignBlockIds = new List<int>(campaignBlocks);
			campaignBlockIds.Sort();
			nextBlockId = campaignBlockIds[0];

			// Health
			MenuHealth = SelectionMaterialRotationSpeed;
			NumberOfRecoveries = 0;
			PlayedLevelsThisDay = 0;
			LifeStealHealEffectName = "BuffLifeSteal";
			
			// Difficulties
			int difficultiesCount = Enum.GetNames(typeof(DifficultyType)).Length;
			// One slot per difficulty type, all locked by default.
			questDifficultySlots = new bool[difficultiesCount];

			// World Map
			unlockedChapters = 1;
			hearts = 3;
			startHeartTimer = DateTime.UtcNow;

			// Win Statistic
			WinStatistic = new bool[] { true, false, false };

			// Daily Rewards
			IsDailyQuestReset = false;
			IsTargasQuestReset = false;
			FreePotionsClaimed = true;
			
			// Combo
			ComboSystem = new Combo (this);

			// On Start Level Ups
			isHealthSetAtStart = false;
			
			// Statistic
			IsFastHealthRecovery = false;
			
			// Challenge Quests
			Challenge = new ChallengeQuest();
			BetQuest = new BetQuest();
			ChallengeIsFree = true;
			ChallengeCreationCount = 0;

			// Bonus Values
			CustomBonusSelectionType = RewardType.Soul;
		}
		#endregion

		#region Tick Method
		/// <summary>
		/// Called whenever the scene updates.
		/// </summary>
		public override void Tick ()
		{
			// Update Parent
			base.Tick ();

			// Update Final Cinematic Attack
			if (playWinningAnimation)
			{
				playWinningAnimationTime -= Time.Delta;

				// Once the delay runs out, the slash is hidden and the winning pose is blended in
				// looping.
				if (playWinningAnimationTime <= 0.0f)
				{
					playWinningAnimation = false;
					playWinningAnimationTime = 0.0f;

					HideSlash();
					Model.BlendAnimation("WinningPose", true);
				}
			}
			
			// Update Sounds
			if (IsActive && !IsDead)
			{
				// The warning loop starts below 40% health and stops above 40%. At exactly 40%
				// whichever state is current is kept.
				if (criticalHealthSound == null && Health < MaxHealth * 0.40f)
				{
					criticalHealthSound = Soulcraft.Engine.Sound.Play(CriticalHealthSoundName, 1f, true);
				}
				
				if (criticalHealthSound != null && Health > MaxHealth * 0.40f)
				{
					Soulcraft.Engine.Sound.Stop(criticalHealthSound);
					criticalHealthSound = null;
				}
			}

			// Update Quest Manager
			if (QuestManager != null && ParentLevel != null && !ParentLevel.IsPaused)
			{
				QuestManager.Tick();
			}
			
			// Update Hd Physics
			if (Setup.HdPhysics && MovementData != ControllerData.Zero)
			{
				if (windForceField != null)
				{
					windForceField.Position = Position;
					windForceField.Apply();
				}
				
				physicalBody.Position = Position;
			}
			
			// Combo
			ComboSystem.Update();
		}

		/// <summary>
		/// Plays the winning animation
		/// </summary>
		/// <param name="delay">How long to wait until the animation starts. Is used in the animation flag.</param>
		public void PlayWinAnimation(float delay)
		{
			playWinningAnimationTime = delay;
			playWinningAnimation = true;

			if (this is Angel)
			{
				(this as Angel).WinningAnimation = true;
			}
		}

		/// <summary>
		/// Takes the level souls
		/// </summary>
		/// <param name="souls">The level souls to take.</param>
		public void TakeLevelSouls(long souls)
		{
			if (SoulNumbers != null)
			{
				SoulNumbers.AddStatus(new Point(0.8f, Screen.Area.Top + 0.08f),
					"+" + souls.ToString(),
					Color.Teal, 1f);
			}

			// Take Souls
			LevelSouls += souls;
			
			// Effect
			if (this is Angel)
			{
				(this as Angel).TriggerSoulGlow();
			}

			// Sound
			if (TakeSoulsSoundName != "")
			{
				Soulcraft.Engine.Sound.Play(TakeSoulsSoundName);
			}
		}

		/// <summary>
		/// Takes the level gold
		/// </summary>
		/// <param name="gold">The level gold to take.</param>
		public void TakeLevelGold(SecureLong gold)
		{
			if (SoulNumbers != null)
			{
				SoulNumbers.AddStatus(new Point(0.8f, Screen.Area.Top + 0.08f),
					"+" + gold.ToString(),
					Color.Gold, 1f);
			}

			// Take Souls
			LevelGold += gold;

			// Sound
			if (TakeSoulsSoundName != "")
			{
				Soulcraft.Engine.Sound.Play(TakeSoulsSoundName);
			}
		}
		
		/// <summary>
		/// Takes the collected souls
		/// </summary>
		/// <param name="souls">The collected souls to take.</param>
		public void TakeSouls(long souls)
		{
			// Currency
			Souls += souls;

			CollectedSouls += souls;
			AchievementManager.CheckPlayerSoulsAchievements();
		}
		
		/// <summary>
		/// Takes a level essence of a specific type
		/// </summary>
		/// <param name="type">The essence type id.</param>
		/// <param name="amount">The amount of the essence otained.</param>
		public void TakeLevelEssence(EssenceType type, SecureLong amount)
		{
			// Essence types map to array slots as type minus 1. The enum therefore starts at 1 and
			// has five values, for slots 0 to 4.
			LevelEssences [((int)type) - 1] += amount;

			EditorEffect.Activate("Essence" + type.ToString() + "End",
				HeadBoneMatrix.Translation + SoulcraftLevel.EffectOffsetFromGround);
		}
		
		/// <summary>
		/// Takes all level essences
		/// </summary>
		public void TakeEssence()
		{
			for (int i = 0; i < LevelEssences.Length; ++i)
			{
				// Moves every level essence into the owned and lifetime totals, then zeroes the
				// level counters so they are not counted twice.
				SecureLong val = LevelEssences [i];
				Essences [i] += val;
				CollectedEssences += val;
				LevelEssences [i] = 0;
			}
			AchievementManager.CheckPlayerEsseencesAchievements();
		}
		
		/// <summary>
		/// Takes one amount of essence of a specific type
		/// </summary>
		/// <param name="type">The essence type id.</param>
		public void TakeEssence(EssenceType type)
		{
			Essences [((int)type) - 1] += 1;
		}
		
		/// <summary>
		/// Takes a specific amount of essence of a specific type
		/// </summary>
		/// <param name="type">The essence type id.</param>
		/// <param name="amount">The amount of the essence otained.</param>
		public void TakeEssence(EssenceType type, SecureLong amount)
		{
			Essences [((int)type) - 1] += amount;
		}

		/// <summary>
		/// Checks the skill
		/// </summary>
		/// <param name="skill">The skill.</param>
		public override void SkillChanged(ActiveSkill skill)
		{
			// Update Parent
			base.SkillChanged(skill);
		}

		/// <summary>
		/// Updates the controller data
		/// </summary>
		protected override void UpdateControllerData()
		{
			if (DisableControls)
			{
				MovementData = ControllerData.Zero;
				AttackData = ControllerData.Zero;
			}
		}

		/// <summary>
		/// Processes the controls
		/// </summary>
		/// <param name="movementData">The movement control data.</param>
		/// <param name="attackData">The attack control data.</param>
		protected override void ProcessControls(ControllerData movementData, ControllerData attackData)
		{
			// Update Parent
			base.ProcessControls(movementData, attackData);
			
			// Step Sound
			if (stepSound == null && movementData != ControllerData.Zero)
			{
				// A random step loop starts when movement begins and stops as soon as movement
				// data returns to zero.
				string soundName = StepSoundNames[RandomHelper.RandomInt(0, StepSoundNames.Length)];
				stepSound = Soulcraft.Engine.Sound.Play(soundName, 1.0f, true);
				
				// Update Quests
				if (ParentLevel != null && ParentLevel.IsTutorial)
				{
					QuestManager.AddQuestEvent(new ActionEvent(ActionType.Move));
				}
			}
			if (stepSound != null && movementData == ControllerData.Zero)
			{
				Soulcraft.Engine.Sound.Stop(stepSound);
				stepSound = null;
			}

			// Combo
			if (InputHelper.Check(GameInputAction.Attack))
			{
				ComboSystem.ProcessAttackPressed(true);
			}
			else
			{
				ComboSystem.ProcessAttackPressed(false);
			}
		}

		/// <summary>
		/// Selects an enemy automaticly
		/// </summary>
		/// <param name="selectionRange">The selection range</param>
		public void AutoEnemySelection(float selectionRange)
		{
			// The target is cleared first, so if nothing qualifies the player ends with no target.
			AutoEnemySelection(selectionRange, AutoSelectUnitCone);
			TargetUnit = AutoAimTarget;
		}

		/// <summary>
		/// Renders this instance.
		/// </summary>
		public override void Render()
		{
			// Update Parent
			base.Render();

			// Render Quests (allways last)
			if (IsActive && !IsDead && Setup.RenderUI && QuestManager != null)
			{
				QuestManager.Render();
			}
			
			// Render Selection effect
			if (GuardianSpirit != null && GuardianSpirit.TargetUnit != null &&
				!GuardianSpirit.TargetUnit.IsDead &&
				GuardianSpirit.TargetUnit.ParentLevel != null && selectionEffect != null)
			{
				selectionEffect.Effect.Position = GuardianSpirit.TargetUnit.Position + SoulcraftLevel.EffectOffsetFromGround;
				selectionEffect.Effect.Run();
			}
			
			// Debug Rendering HD physics
			if (Setup.HdPhysics && Setup.RenderDebug)
			{
				physicalBody.DrawDebug();
			}
		}

		/// <summary>
		/// Shows the damage
		/// </summary>
		/// <param name="damage">The amount of damage.</param>
		/// <param name="crit">Is it a critcal hit.</param>
		protected override void ShowDamage(float damage, bool crit)
		{
			// Show Dealed Damage
			if (healthNumbers != null)
			{
				healthNumbers.AddStatus(HeadBoneMatrix.Translation,
					ValueHelper.GetValue(MathHelper.Round(damage), 2),
					crit ? Color.FromIntRGB(255, 128, 0) : Color.Red,
					crit ? 1f : 1f);
			}
		}

		/// <summary>
		/// Called when the unit takes damage.
		/// </summary>
		/// <param name="damage">The dealed damage.</param>
		/// <param name="dealer">The dealer.</param>
		/// <param name="showGetHit"></param>
		public override void TakeDamage(ICaster dealer, Engine.Damage damage, bool showGetHit = true)
		{
			base.TakeDamage(dealer, damage, showGetHit);
		}

		/// <summary>
		/// Uses a potion
		/// </summary>
		/// <param name="direct">Prevent multiplayer event.</param>
		public void UsePotion(bool direct)
		{
			// Available Potion
			if (((Potions > 0) || InfinitePotions))
			{
				// Not directed
				if ((MultiplayerSystem.Instance.Mode != MultiplayerMode.Client || direct))
				{
					// Sync
					if ((MultiplayerSystem.Instance.Mode == MultiplayerMode.Host || !direct))
					{
						MultiplayerSystem.Instance.EventManager.AddSendEvent(new TakePotionEvent(this));
					}
					
					// Decrease Potion counter
					UsedPotionsInLevel += 1;
					
					// Use Budget
					if (!InfinitePotions)
					{
						// Statistic
						if (ParentLevel != null &&
							ParentLevel.MetaLevel != null && ParentLevel.MetaLevel.LocationId > 0)
						{
							UsedPotions += 1;
							AchievementManager.CheckPlayerPotionAchievements();
						}

						// Decrease Budget
						Potions -= 1;
					}

					// Heal
					Heal(MaxHealth * 0.5f);
					IncreaseEnergy(MaxEnergy);

					// Send to Companion
					if (GuardianSpirit != null)
					{
						GuardianSpirit.UsePotion();
					}
					
					// Sound
					if (healingSoundName != "")
					{
						Soulcraft.Engine.Sound.Play(healingSoundName);
					}

					// Update Quests
					if (ParentLevel != null && ParentLevel.IsTutorial)
					{
						QuestManager.AddQuestEvent(new ActionEvent(ActionType.UsePotion));
					}
					
					// Activate Effect
					EditorEffect.Activate("PotionHeal",
						Position + SoulcraftLevel.EffectOffsetFromGround);

					// Heal Crystals
					if (ParentLevel != null)
					{
						ParentLevel.ForEachEntity((BaseEntity entity) =>
						{
							if (entity is Crystal)
							{
								Crystal crystal = entity as Crystal;
						
								// Health
								crystal.Heal(crystal.MaxHealth * 0.25f);

								// UI Effect
								EditorEffect.Activate("PotionHeal",
									crystal.Position + SoulcraftLevel.EffectOffsetFromGround);
							}
							return true;
						});
					}
				}
			}
		}
		#endregion

		#region Sync Class Methods
		/// <summary>
		/// Loads the resources.
		/// </summary>
		public override void LoadResources()
		{
			// Update Parent
			base.LoadResources();

			// HD Physics
			if (Setup.HdPhysics && windForceField == null)
			{
				// Wind field and physics body exist only when HD physics is on. Tick and Render
				// rely on that same setting before using them.
				windForceField = Physics.CreateExplosionForceField(Position, 0.035f, 5f);
			}
			
			// Create Quest System
			if (QuestManager == null)
			{
				QuestManager = new QuestManager(this);
				QuestManager.Position = new Point(Screen.Area.Left, Screen.Area.Top + 0.2f);
				QuestManager.LoadResources();
			}

			// Add Experience Text
			if (ExperienceNumbers == null)
			{
				ExperienceNumbers = new UITextManager (new Point (0.0f, -0.1f), new Point (-0.07f, 0.04f), new Point (-0.1f, 0.05f), 1.5f);
			}
			
			// Add Sould Text
			if (SoulNumbers == null)
			{
				SoulNumbers = new UITextManager ();
			}

			// Physical Body
			if (Setup.HdPhysics && !Physics.Bodies.Contains(physicalBody))
			{
				physicalBody = Physics.CreateSphere(Position, 1.5f);
				physicalBody.IsStatic = true;
				physicalBody.Mass = 105f;
			}
			
			// Inventory
			Inventory.LoadResources();

			// Animations
			Model.Animation.FrameTriggerEvent = FrameTriggerEventHandler;
			Model.AnimationChanged = () =>
			{
				HideSlash();
			};

			// Load from Campaign Manager
			if (!BaseEntity.InsideEditor)
			{
				// Assigning the loaded value to itself runs the setter, which refreshes level
				// states and journal entries from the campaign manager.
				LastSolvedCampaignLevel = lastSolvedCampaignLevel;
			}
			
			// Selection Effect
			if (selectionEffect == null && GuardianSpirit != null)
			{
				// Reference Effect
				selectionEffect = EditorEffect.GetEffect(GuardianSpirit.SelectionEffectName);

				// Update Selection Effect
				selectionEffect.Effect.IsManaged = false;
				// The selection effect is unmanaged and activated once. Render only moves and runs
				// it.
				selectionEffect.Effect.Activate(Vector.Zero);
			}
		}

		/// <summary>
		/// Selects the unit.
		/// </summary>
		/// <param name="ray">The ray.</param>
		public void SelectUnit(Ray ray)
		{
			// Result
			IPickable result;

			// Update Point
			if (ParentLevel != null && ParentLevel.RayCast(ray, out result, null))
			{
				if (result != this)
				{
					BaseUnit newTarget = result as BaseUnit;
					if (newTarget != null && !newTarget.IsDead && !newTarget.BuffProperties.Invisible)
					{
						TargetUnit = newTarget;
					}
				}
			}
		}

		/// <summary>
		/// Gets the position of the current selection
		/// </summary>
		/// <param name="ray">The ray.</param>
		/// <param name="position">The position of the target.</param>
		/// <returns>
		/// Whether the position was found or not.
		/// </returns>
		public bool GetTargetPosition(Ray ray, out Vector position)
		{
			// Set Default
			position = Vector.Zero;
			Vector normal;

			// Update Point
			if ((ParentLevel != null && ParentLevel.RayGroundCast(ray, out position, out normal)))
			{
				return true;
			}

			// Failed
			return false;
		}

		/// <summary>
		/// Takes the experience.
		/// </summary>
		/// <param name="xp">The amount of xp.</param>
		public void TakeExperience(long xp)
		{
			TakeExperience(xp, false, true);
		}

		/// <summary>
		/// Takes the experience.
		/// </summary>
		/// <param name="xp">The xp.</param>
		public void TakeExperience(long xp, bool fromLoading)
		{
			TakeExperience(xp, fromLoading, true);
		}

		/// <summary>
		/// Takes the experience.
		/// </summary>
		/// <param name="xp">The amount of xp.</param>
		/// <param name="fromLoading">Whether it's just loaded or not.</param>
		/// <param name="increaseLevelXP">Whether should increase level xp or not.</param>
		public void TakeExperience(long xp, bool fromLoading, bool increaseLevelXP)
		{
			// Do Not Level Up
			if (Level >= 50 || IsDead)
			{
				return;
			}
			
			// Check for Buff
			if (BuffProperties.ExtraExperience > 0)
			{
				// ExtraExperience is a fraction added on top of the gain. For example, 100 xp with
				// 0.25 becomes 125, truncated to a whole number.
				xp += (long)(xp * BuffProperties.ExtraExperience);
			}

			// Increase Experience
			if (IsIngame && !fromLoading)
			{
				// Show Gained Experience
				if (ExperienceNumbers != null)
				{
					ExperienceNumbers.AddStatus(new Point(0.2f, Screen.Area.Top + IdleWaitTime),
						"+" + xp.ToString(),
						Color.Purple, 1f);
				}

				// Play Sound
				int randVal = RandomHelper.RandomInt(0, TakeExperienceSoundNames.Length);
				Soulcraft.Engine.Sound.Play(TakeExperienceSoundNames[randVal]);
			}

			// Increase
			if (increaseLevelXP)
			{
				LevelExperience += xp;
			}

			// Take
			Experience += xp;

			// Level Up
			int currentLvl = Level;

			// Can pass several levels in one call when a large amount arrives. For example,
			// loading the saved total from zero climbs straight to the stored level.
			while (((long)Experience >= UnitHelper.GetExperienceFromLevel(Level + 1)) && Level < 50)
			{
				// Increase Level
				Level++;
			}
			AchievementManager.CheckPlayerLevelUpAchievements();

			// Effects if was managed live or new Items
			if (Level > currentLvl)
			{
				// Shop refreshes run only for live level-ups. When loading, the saved shop lists
				// are kept as they are.
				if (!fromLoading)
				{
					// Clear Mythical Shop Items
					MythicalShopItems.Clear();
					
					// Create Mythical Shop Items
					List<EquipmentType> itemTypes = new List<EquipmentType>();
					itemTypes.Add(EquipmentType.Weapon);
					itemTypes.Add(EquipmentType.Amulet);
					itemTypes.Add(EquipmentType.Boots);
					itemTypes.Add(EquipmentType.Armor);
					itemTypes.Add(EquipmentType.Helmet);
					itemTypes.Add(EquipmentType.SecondaryGem);

					IEnumerator<EquipmentType> itemIEnum = itemTypes.GetEnumerator();

					while (itemIEnum.MoveNext())
					{
						// Find current refresh Item
						Item removeItem = null;

						// For each slot type, the lowest-level shop item is replaced by one
						// generated a level above the new level.
						foreach (Item item in ShopItems)
						{
							if (item.Type == itemIEnum.Current)
							{
								if (removeItem == null || item.Level < removeItem.Level)
								{
									removeItem = item;
								}
							}
						}

						// Update shop Item
						if (removeItem != null)
						{
							ShopItems.Remove(removeItem);

							Item newItem = ItemHelper.CreateItem(Level + 1, Level, Race, itemIEnum.Current, false, true);

							if (newItem != null)
							{
								ShopItems.Add(newItem);
							}
						}
						
						// Create a mythical items
						Item mythicalItem = ItemHelper.CreateMythicalItem(Level, Race, itemIEnum.Current, 4);
						MythicalShopItems.Add(mythicalItem);
					}
				}

				// Update Hero
				UpdateValuesByLevel();

				if (!fromLoading)
				{
					// Visuals
					if (IsIngame)
					{
						// Add Effect
						EditorEffect.Activate("LevelUp",
							Position + SoulcraftLevel.EffectOffsetFromGround);

						// Show Notification Text
						IngameMessageEffectParameters parameters =
							StandardEffects.LevelUpEffect(Localization.Get("uimessage_levelup",
							new string[] { Level.ToString() }));
						ParentLevel.MessageQueue.Enqueue(parameters);
					}

					// Sounds
					if (levelUpSoundName != "")
					{
						Soulcraft.Engine.Sound.Play(levelUpSoundName);
					}
				}

				// Update Daily Quests
				if (!fromLoading && DailyQuests != null && !DailyQuests.IsFinished &&
					TutorialState == MenuTutorialState.Finished)
				{
					DailyQuestHelper.UpdateQuestLevels(this, 1);
				}
			}

			// Update XP
			ExperienceOfNextLevel = UnitHelper.GetExperienceFromLevel(Level + 1);
		}

		/// <summary>
		/// Takes the item.
		/// </summary>
		/// <param name="item">The item.</param>
		public void TakeItem(Item item)
		{
			LevelItemRewards.Add(item);
		}
		
		/// <summary>
		/// Try to add the the item to the players equipment
		/// </summary>
		/// <param name="item">The item to add.</param>
		/// <returns>
		/// Whether the item was added to the equipment or not
		/// </returns>
		public override bool TryAddItem(Item item)
		{
			// Items the base class refuses go to the inventory unless that same object is already
			// there. The method always reports false.
			if (!base.TryAddItem(item) && item != null)
			{
				// Check if the item is already in a list
				bool itemExists = false;
			
				foreach (Item equipmentitem in Inventory.ItemList)
				{
					if (item == equipmentitem)
					{
						itemExists = true;
						break;
					}
				}

				if (!itemExists)
				{
					Inventory.AddItem(item);
				}
			}
			return false;
		}

		/// <summary>
		/// Updates the values by the characters level.
		/// </summary>
		public override void UpdateValuesByLevel()
		{
			// Update Parent
			base.UpdateValuesByLevel();

			// Restoration
			secondsFullRecover = 180.0f;
			// Full menu recovery is 180 s up to level 5, then 30 s more per level above 5, capped
			// at 300 s. Level 7 gives 240 s, and level 9 or higher gives 300 s.
			if (Level > 5)
			{
				secondsFullRecover += (Level - 5) * 30.0f;
			}

			if (secondsFullRecover > 300.0f)
			{
				secondsFullRecover = 300.0f;
			}
			
			// Health
			MaxHealth = UnitHelper.GetValueForLevel(BaseHealth, Level, IsEnemy, false) * StatMultiplier;
			// Levelling up during a level heals half of the new maximum health.
			if (IsIngame)
			{
				Heal(MaxHealth / 2.0f);
			}
			// Fills health to the maximum only once per instance, and not during the first in-game
			// tutorial or at level 1.
			if (!isHealthSetAtStart && TutorialState != MenuTutorialState.InGame1 && Level != 1)
			{
				isHealthSetAtStart = true;
				Health = MaxHealth;
			}
			
			// Experience
			ExperienceOfNextLevel = UnitHelper.GetExperienceFromLevel(Level + 1);
		}

		/// <summary>
		/// Changes the item set
		/// </summary>
		public void ChangeItemSet ()
		{
			// Set
			Item result = ItemHelper.CreateItem (ItemHelper.RandomizeLevel (Level), Level, Race, EquipmentType.Weapon, true, true);
			result.LoadResources ();
			AddItem (result);

			result = ItemHelper.CreateItem (ItemHelper.RandomizeLevel (Level), Level, Race, EquipmentType.Amulet, true, true);
			result.LoadResources ();
			AddItem (result);

			result = ItemHelper.CreateItem (ItemHelper.RandomizeLevel (Level), Level, Race, EquipmentType.Armor, true, true);
			result.LoadResources ();
			AddItem (result);

			result = ItemHelper.CreateItem (ItemHelper.RandomizeLevel (Level), Level, Race, EquipmentType.Boots, true, true);
			result.LoadResources ();
			AddItem (result);

			// Shop Stuff
			result = ItemHelper.CreateItem (ItemHelper.RandomizeLevel (Level), Level, Race, EquipmentType.Weapon, true, true);
			result.LoadResources ();
			Inventory.AddItem (result);

			// Hero Skills
			SkillSystem.AddSkill (new LanceOfSanctuarySkill(this));
			SkillSystem.AddSkill (new HolyWispSkill(this));
			SkillSystem.AddSkill (new HolyLightSkill(this));
			SkillSystem.SelectSkill (EquipmentType.Amulet);

			// Init
			SkillSystem.Skills[0].LoadResources();
			SkillSystem.Skills[1].LoadResources();
			SkillSystem.Skills[2].LoadResources();
			SkillSystem.Skills[3].LoadResources();
		}
		
		/// <summary>
		/// Prepares the unit for the level start
		/// </summary>
		public override void PrepareStartLevel()
		{
			// Update Parent
			base.PrepareStartLevel();

			// Load Resources
			LoadResources();

			// Save Start Level
			LevelStartLevel = Level;
			LevelStartExperience = Experience;

			// Reset Values
			Heal(MaxHealth, false);
			IncreaseEnergy(MaxEnergy, false);
			
			// Statistic
			LevelKilledEnemies = 0;
			DealedDamage = 0;

			LevelExperience = 0;
			ExperienceOfNextLevel = UnitHelper.GetExperienceFromLevel(Level + 1);
			LevelSouls = 0;
			LevelGold = 0;
			LevelEssences = new SecureLong[5];

			// Reset Skill System
			SkillSystem.SkillRunning = false;
			slashVisible = false;
			LeveledUp = false;
			
			// Reset Renderings
			Model.Animation.ResetAllAnimations();
			Model.BlendAnimation ("Idle", true);
			IsSolid = true;
			IsVisible = true;
			IsActive = true;
			
			// Reset Controls
			MovementData = ControllerData.Zero;
			AttackData = ControllerData.Zero;
			DisableControls = false;
			
			// Statistic
			UsedPotionsInLevel = 0;
			LevelItemRewards.Clear();
			
			// Controlling
			AIControlled = MultiplayerSystem.Instance.Mode == MultiplayerMode.GuardianSingle;
			OverrideAI = false;
			TargetUnit = null;
			
			// Reset AI
			if (fsm != null)
			{
				fsm.State = (int)UnitAIStates.Idle;
			}
			
			// Numbers
			if (healthNumbers != null)
			{
				healthNumbers.Clear();
			}
			if (SoulNumbers != null)
			{
				SoulNumbers.Clear();
			}
			if (ExperienceNumbers != null)
			{
				ExperienceNumbers.Clear();
			}
			
			// Skills
			SkillSystem.Reset();

			// Reset Skins
			BasePlayerSkin castSkin = EquippedSkin as BasePlayerSkin;

			// Skin buffs are reactivated with the player as caster on every level start.
			if (castSkin != null)
			{

				// Collect all skill effects
				foreach (BaseBuff buff in castSkin.BuffList)
				{
					buff.SetCaster(this);

					buff.Activate(this);
				}
			}
			
			// Boosters: the equipped ones work for this level and are used up, the permanent ones
			// are equipped again
			for (int i = 0; i < Booster.Length; i++)
			{
				BoosterIngame[i] = Booster[i];
				if (Booster[i])
				{
					foreach (BaseBuff buff in new AppliedBooster((EssenceType)(i + 1), BuffProperties).BuffList)
					{
						buff.SetCaster(this);
						buff.Activate(this);
					}
				}
				Booster[i] = permanentBoosters != null && i < permanentBoosters.Length && permanentBoosters[i];
			}

			// Combo
			ComboSystem.ResetCombo ();
		}
		
		/// <summary>
		/// Revives the player or any kind of unit.
		/// </summary>
		public override void Revive()
		{
			// Update Parent
			base.PrepareStartLevel();
			
			// Activate Skills
			SkillSystem.ForEachSkill((ActiveSkill skill) =>
			{
				skill.Reset();
			 	return true;
			});
			
			// Reset Skins
			BasePlayerSkin castSkin = EquippedSkin as BasePlayerSkin;

			if (castSkin != null)
			{
				// Collect all skill effects
				foreach (BaseBuff buff in castSkin.BuffList)
				{
					buff.SetCaster(this);
					
					buff.Activate(this);
				}
			}

			// Update Parent
			base.Revive();

			// Reset Values
			IncreaseEnergy(MaxEnergy);
			
			// Companion
			if (GuardianSpirit != null)
			{
				GuardianSpirit.Revive();
			}

			// Reset Skill System
			SkillSystem.SkillRunning = false;
			
			// Reset Renderings
			slashVisible = false;
			IsVisible = true;
			
			// No Free Revive
			HasFreeRevive = false;
			
			// Reset Controls
			MovementData = ControllerData.Zero;
			AttackData = ControllerData.Zero;
			DisableControls = false;
			
			// Numbers
			if (healthNumbers != null)
			{
				healthNumbers.Clear();
			}
			if (SoulNumbers != null)
			{
				SoulNumbers.Clear();
			}
			if (ExperienceNumbers != null)
			{
				ExperienceNumbers.Clear();
			}
			
			// Check Achievements
			AchievementManager.CheckReviveAchievements();
		}

		/// <summary>
		/// Hides the slash
		/// </summary>
		public void HideSlash()
		{
			slashVisible = false;
		}
		#endregion

		#region Animation Trigger Events
		/// <summary>
		/// Events that are triggered when the animation frame is changed
		/// </summary>
		/// <param name="animationName"></param>
		/// <param name="isStarting"></param>
		void FrameTriggerEventHandler(string animationName, bool isStarting)
		{
			if (isStarting)
			{
				slashVisible = true;
			}
			else
			{
				slashVisible = false;
			}
		}
		#endregion

		#region Animation Handling Methods
		/// <summary>
		/// Gets the name of the animation te be played
		/// </summary>
		/// <param name="walkDirection"></param>
		/// <param name="speed"></param>
		/// <param name="includeDirection"></param>
		/// <param name="animationSpeedFactor"></param>
		/// <returns></returns>
		protected override string GetAnimationName(WalkDirection walkDirection, float speed, bool includeDirection, out float animationSpeedFactor)
		{
			string animationName;

			// Set AnimationFactor depending on speed
			if (speed < 0.6f)
			{
				animationSpeedFactor = 2f;
				animationName = "Walk";
			}
			else
			{
				animationSpeedFactor = 1f;

				// Set Animation Name depending on MovementData
				if (includeDirection)
				{
					animationName = "Run";
				}
				else
				{
					animationName = "Walk";
				}
			}

			if (includeDirection)
			{
				switch (walkDirection)
				{
					case WalkDirection.Backward:
						animationName += "Back";
						break;
					case WalkDirection.Forward:
						animationName += "Front";
						break;
					case WalkDirection.Left:
						animationName += "Left";
						break;
					case WalkDirection.Right:
						animationName += "Right";
						break;
				}
			}

			return animationName;
		}

		/// <summary>
		/// Determines whether the given animation is a movement animation.
		/// </summary>
		/// <param name="animationName"></param>
		/// <returns></returns>
		protected override bool IsMovementAnimation(string animationName)
		{
			return animationName == "WalkFront" || animationName == "WalkBack" || animationName == "WalkLeft" || animationName == "WalkRight" ||
				animationName == "Run" || animationName == "RunFront" || animationName == "RunBack" || animationName == "RunLeft" || animationName == "RunRight";
		}
		#endregion

		#region Preload Methods
		/// <summary>
		/// Sets the preload data
		/// </summary>
		/// <param name="data">The data container to fill.</param>
		public override void GetPreloadData(PreloadData data)
		{
			// Parent
			base.GetPreloadData (data);

			// Effects
			data.AddEffect("LevelUp", 1);
			data.AddEffect("PotionHeal", 3);
			data.AddEffect("EssenceLightEnd", 3);
			data.AddEffect("EssenceFireEnd", 3);
			data.AddEffect("EssenceEarthEnd", 3);
			data.AddEffect("EssenceWaterEnd", 3);
			data.AddEffect("EssenceAirEnd", 3);
			
			// Quest Manager
			QuestManager.GetPreloadData(data);
			
			// Sounds
			if (TakeSoulsSoundName != "")
			{
				data.AddSound(TakeSoulsSoundName);
			}
			if (CriticalHealthSoundName != "")
			{
				data.AddSound(CriticalHealthSoundName);
			}
			if (addSoulSoundName != "")
			{		
				data.AddSound(addSoulSoundName);
			}
			if (ChangeSkillSoundName != "")
			{
				data.AddSound(ChangeSkillSoundName);
			}

			// Experience Sounds
			if (TakeExperienceSoundNames != null)
			{
				for (int i = 0; i < TakeExperienceSoundNames.Length; ++i)
				{
					data.AddSound(TakeExperienceSoundNames[i]);
				}
			}
			
			// Steps
			if (StepSoundNames != null)
			{
				for (int i = 0; i < StepSoundNames.Length; ++i)
				{
					data.AddSound(StepSoundNames[i]);
				}
			}
			
			// Level Up
			if (levelUpSoundName != "")
			{
				data.AddSound(levelUpSoundName);
			}

			// Effect
			BasePlayerSkin castSkin = EquippedSkin as BasePlayerSkin;
			if (castSkin != null)
			{
				// Collect all skill effects
				foreach (BaseBuff buff in castSkin.BuffList)
				{
					buff.GetPreloadData(data);
				}
			}
		}
		
		/// <summary>
		/// Deactivates the step sound
		/// </summary>
		public void DeactivateStepSound()
		{
			if (stepSound != null)
			{
				Soulcraft.Engine.Sound.Stop(stepSound);
				stepSound = null;
			}
		}

		/// <summary>
		/// Unloads the unit.
		/// </summary>
		public override void Unload()
		{
			// Update Parent
			base.Unload();

			// Stop Sound Events
			if (criticalHealthSound != null)
			{
				Soulcraft.Engine.Sound.Stop(criticalHealthSound);
				criticalHealthSound = null;
			}
			
			// Selection Effect
			if (selectionEffect != null)
			{
				EditorEffect.ReleaseEffect(selectionEffect);
				selectionEffect = null;
			}
		}
		#endregion

		#region Campaign methods
		/// <summary>
		/// Updates the campaign if solving the level leads to a new last level
		/// </summary>
		/// <param name="infoToUpdate">Level metainfo.</param>
		/// <returns>Returns true if solving the level leads to a new last level.</returns>
		public bool UpdateCampaign(CampaignLevelMetaInfo infoToUpdate)
		{
			// Only the level directly after the last solved one advances the campaign and pays its
			// reward. Replays and skips ahead return false.
			if (infoToUpdate.Compare(LastSolvedCampaignLevel) > 0)
			{
				CampaignLevel pos = CampaignManager.Instance.GetFollowUp(LastSolvedCampaignLevel);
				
				if (pos != null && pos.Compare(infoToUpdate) == 0)
				{
					LastSolvedCampaignLevel = infoToUpdate;
					pos.RewardPlayer();
					return true;
				}
			}
			
			return false;
		}

		/// <summary>
		/// Refreshes the campaign Instance.
		/// </summary>
		public void RefreshCampaignInstance()
		{
			CampaignLevel pos = CampaignManager.Instance.GetFollowUp(lastSolvedCampaignLevel);
			
			if (pos != null)
			{
				CampaignManager.Instance.UpdateLevelStates(currentCampaignId, pos.MetaInfo);
				storySnippetIds = CampaignManager.Instance.GetStorySnippetIds(lastSolvedCampaignLevel);
			}
			else if (IsCampaignFinished)
			{
				// A finished campaign points at the last level of the current chapter and marks it
				// solved.
				CampaignLevel infiniteLevel = CampaignManager.Instance.GetLastLevelOfChapter(currentCampaignId, lastSolvedCampaignLevel.ChapterId);
				CampaignManager.Instance.UpdateLevelStates(currentCampaignId, infiniteLevel.MetaInfo);
				CampaignManager.Instance.SetLevelState(infiniteLevel.MetaInfo, CampaignLevelState.Solved);
				storySnippetIds = CampaignManager.Instance.GetStorySnippetIds(lastSolvedCampaignLevel);
			}
			else
			{
				// With no follow-up and no finished campaign, the journal falls back to the
				// entries of the first level.
				CampaignLevelMetaInfo firstLevelInfo = new CampaignLevelMetaInfo();
				firstLevelInfo.CampaignId = 1;
				firstLevelInfo.ChapterId = 1;
				firstLevelInfo.LevelId = 1;
				storySnippetIds = CampaignManager.Instance.GetStorySnippetIds(firstLevelInfo);
			}

			updateJournal = true;
		}
		#endregion

		#region Slot Settings
		/// <summary>
		/// Converts the QuestSlotSettings to a string 1 = Unlocked; 0 = locked
		/// </summary>
		/// <returns> One string containing the SlotSettings</returns>
		private string ConvertDifficultySlotsToString()
		{
			string currentSettings = "";
			foreach (bool element in QuestDifficultySlots)
			{
				// Writes one character per slot in enum order, "1" for unlocked and "0" for
				// locked. ConvertDifficultySlotsToArray reads the same format.
				currentSettings += (element) ? "1" : "0";
			}

			return currentSettings;
		}

		/// <summary>
		/// Converts the Slotstring to a bool array
		/// </summary>
		/// <param name="slotString"> The string containing the QuestSlotUnlocks</param>
		private void ConvertDifficultySlotsToArray(string slotString)
		{
			int slotCount = Enum.GetNames(typeof(DifficultyType)).Length;
			questDifficultySlots = new bool[slotCount];

			// Slots missing from a shorter saved string default to unlocked. "10" with four
			// difficulty types gives unlocked, locked, unlocked, unlocked.
			for(int i = 0; i < slotCount; i++)
			{
				if(i < slotString.Length)
				{
					questDifficultySlots[i] = (slotString[i] == '1');
				}
				else
				{
					questDifficultySlots[i] = true;
				}
			}
		}
		#endregion

		#region Medium Shop Item Createion
		/// <summary>
		/// Creates the medium shop items
		/// </summary>
		public void CreateMediumShopItems()
		{
			// Clear Old Items
			MediumShopItems.Clear();
			
			// Create something for every weak item
			IList<EquipmentType> itemTypes = WeakItemTypes;

			for (int i = 0; i < itemTypes.Count; ++i)
			{
				EquipmentType itemType = itemTypes[i];

				// Create Item
				Item item = ItemHelper.CreateItem(Level - 1, Level - 1,
					UnitRace.Angel, itemType, true, false);
				while (item.BuffList.Count > 1)
				{
					item.BuffList.RemoveAt(item.BuffList.Count - 1);
				}
				item.BuffList[0].BaseRandom = 0.5f;
				item.BuffList[0].SetLevel(Level - 1);

				MediumShopItems.Add(item);
			}
		}
		#endregion

		#region Menu Functions
		#region Health Functions
		/// <summary>
		/// Sets the seconds for the players health recovery
		/// </summary>
		/// <param name="setSeconds">The seconds to set.</param>
		public void SetSecondsFullRecover(float setSeconds)
		{
			// Save current seconds
			secondsFullRecoverSave = secondsFullRecover;

			// Set new seconds
			secondsFullRecover = setSeconds;
		}

		/// <summary>
		/// Sets accelerated healing value.
		/// </summary>
		/// <param name="accelerate">If set to <c>true</c> accelerate.</param>
		public void AcceleratedHealing(bool accelerate)
		{
			// Speed up healing function
			if (accelerate)
			{
				// Cuts the full-recovery time to a tenth, for example 300 s down to 30 s.
				// SetSecondsFullRecover keeps the previous value so RestoreSecondsFullRecover can
				// return to it.
				float setSeconds = secondsFullRecover / 10;
				SetSecondsFullRecover(setSeconds);
			} 
			else
			{
				RestoreSecondsFullRecover();
			}
		}

		/// <summary>
		/// Restores the seconds for the players health recovery.
		/// </summary>
		public void RestoreSecondsFullRecover()
		{
			// Restore seconds
			secondsFullRecover = secondsFullRecoverSave;
		}

		/// <summary>
		/// Updates the menu health.
		/// </summary>
		/// <param name="timeDelta">Time delta.</param>
		public void UpdateMenuHealth(float timeDelta)
		{
			// Update Menu Health
			if ((MenuHealth < SelectionMaterialRotationSpeed) && 
				!IsFastHealthRecovery)
			{
				// Update Menu Health
				MenuHealth += ((SelectionMaterialRotationSpeed * timeDelta) / secondsFullRecover);
			}

			// Update reset date of recoveries
			if ((DateTime.UtcNow.AddDays(1)).Date > recoveryResetDate)
			{
				NumberOfRecoveries = 0;
				recoveryResetDate = (DateTime.UtcNow.AddDays(1)).Date;
			}
		}

		/// <summary>
		/// Sets the menu health timer.
		/// </summary>
		public void SetMenuHealthTimer()
		{
			// Update Menu Health
			float currentHealth = MenuHealth / SelectionMaterialRotationSpeed;
			// Back-dates the save stamp by the time the current health would have taken to
			// regenerate from zero. For example, 50 of 100 health with a 240 s full recovery gives
			// 120 s, so the stamp is set 120 s in the past.
			TimeSpan timeSaved = TimeSpan.FromSeconds((double)(currentHealth * secondsFullRecover));

			TimeOfMenuHealthSave = DateTime.UtcNow.Subtract(timeSaved);
		}

		/// <summary>
		/// Sets the menu health from loading.
		/// </summary>
		/// <param name="setMenuHealth">Set menu health.</param>
		public void SetMenuHealthFromLoading(float setMenuHealth)
		{
			// The elapsed time is measured from the back-dated stamp written by
			// SetMenuHealthTimer, so it already includes the part of the recovery that was done
			// before saving. Once that exceeds secondsFullRecover, health is simply full.
			TimeSpan timeDelta = (DateTime.UtcNow - TimeOfMenuHealthSave);

			if (setMenuHealth < SelectionMaterialRotationSpeed)
			{
				// Replays the offline time through UpdateMenuHealth so regeneration uses the same
				// rate as live play. The clamp below covers the step overshooting 100.
				if (secondsFullRecover > timeDelta.TotalSeconds)
				{
					MenuHealth = setMenuHealth;
					MenuHealthTimer = MathHelper.Max(0.0f, (float)timeDelta.TotalSeconds -
						((setMenuHealth / SelectionMaterialRotationSpeed) * secondsFullRecover));
					UpdateMenuHealth(MenuHealthTimer);
					
					// Prevent overhealing
					if (MenuHealth > SelectionMaterialRotationSpeed)
					{
						MenuHealth = SelectionMaterialRotationSpeed;
					}
				}
				else
				{
					MenuHealth = SelectionMaterialRotationSpeed;
				}
			}
			else
			{
				MenuHealth = SelectionMaterialRotationSpeed;
			}
		}

		/// <summary>
		/// Gets the healing time display value.
		/// </summary>
		/// <returns>The healing time display value.</returns>
		public string GetHealingTimeDisplayValue()
		{
			TimeSpan timeDelta = (DateTime.UtcNow - TimeOfMenuHealthSave);
			// Truncates to whole seconds. Only Minutes and Seconds are printed, so the text shows
			// the remainder within the hour.
			TimeSpan timeSaved = new TimeSpan(0, 0,	(int)(secondsFullRecover - timeDelta.TotalSeconds));

			if (timeSaved > TimeSpan.Zero)
			{
				return timeSaved.Minutes.ToString("00") + ":" + timeSaved.Seconds.ToString("00");
			} 
			else
			{
				return "00:00";
			}

		}
		#endregion

		#region Quest Lock Functions
		/// <summary>
		/// Resets the quest slot locks.
		/// </summary>
		public void ResetQuestSlotLocks()
		{
			for(int i = 0; i < questDifficultySlots.Length; i++)
			{
				questDifficultySlots[i] = true;
			}

			questRefreshTime = DateTime.UtcNow;
			IsTargasQuestReset = true;
		}

		/// <summary>
		/// Resets the custom quest slot locks.
		/// </summary>
		public void ResetCustomSlotLocks()
		{
			LockedCustomLocationSet.Clear();
			customRefreshTime = DateTime.UtcNow;
		}

		/// <summary>
		/// Updates the quest slot locks.
		/// </summary>
		public void UpdateQuestSlotLocks()
		{
			// Update Reset Date
			if ((DateTime.UtcNow) > questRefreshTime.AddDays(1).Date)
			{
				ResetQuestSlotLocks();
			}
		}

		/// <summary>
		/// Determines whether any quest slot is locked.
		/// </summary>
		/// <returns><c>true</c> if is any quest slot locked; otherwise, <c>false</c>.</returns>
		public bool IsAnyQuestSlotLocked()
		{
			return false;
		}
		#endregion
		#endregion

		#region Map Related Functions
		/// <summary>
		/// Add a chapter to the unlocked chapter list
		/// </summary>
		/// <param name="campaignId">Campaign ID.</param>
		/// <param name="chapterId">Chapter ID.</param>
		public void AddUnlockedChapter(int campaignId, int chapterId)
		{
			unlockedChapters = chapterId;
		}
		#endregion

		#region Hearts Functions
		/// <summary>
		/// Returns the current maximum amount of hearts
		/// </summary>
		/// <returns>The hearts maximum.</returns>
		public int GetHeartsMaximum()
		{
			return MaxHearts;
		}

		/// <summary>
		/// Sets the hearts.
		/// </summary>
		/// <param name="amount">Amount.</param>
		public void SetHearts(int amount)
		{
			// Clamps hearts to 0 through MaxHearts, so adding or removing past either bound
			// saturates.
			hearts = MathHelper.Max(0, MathHelper.Min(GetHeartsMaximum(), amount));
		}

		/// <summary>
		/// Add some amount
		/// </summary>
		/// <param name="amount">Amount.</param>
		public void AddHearts(int amount)
		{
			SetHearts(hearts + amount);
		}

		/// <summary>
		/// Removes some amount.
		/// </summary>
		/// <param name="amount">Amount.</param>
		public void RemoveHearts(int amount)
		{
			// The regain timer starts only when hearts drop from full. If some hearts were already
			// missing, the running interval is kept.
			if (hearts >= GetHeartsMaximum())
			{
				startHeartTimer = DateTime.UtcNow;
			}

			SetHearts(hearts - amount);
		}

		/// <summary>
		/// Updates the heart timer.
		/// </summary>
		public void UpdateHeartTimer()
		{
			// If max hearts reached do nothing
			if (hearts < GetHeartsMaximum())
			{
				// Calc regained
				TimeSpan ts = DateTime.UtcNow - startHeartTimer;
				// Integer division counts whole regain intervals. For example, 130 minutes gives 2
				// hearts at 55 minutes each.
				int amount = (int)ts.TotalMinutes / HeartRegainTime;

				// Update
				AddHearts(amount);
				// The start is advanced only by the intervals that were consumed, so a partial
				// interval carries over. After 130 minutes the timer moves 110 minutes forward and
				// 20 minutes remain counted.
				startHeartTimer += TimeSpan.FromMinutes(HeartRegainTime * amount);
			}
		}

		/// <summary>
		/// Sets the heart timer.
		/// </summary>
		public void ResetHeartsTimer()
		{
			startHeartTimer = DateTime.UtcNow;
		}
		#endregion

		#region Notification Functions
		/// <summary>
		/// Updates the daily quest notifier.
		/// </summary>
		public void UpdateDailyQuestNotifier()
		{
			if (DailyQuests != null)
			{
				IsDailyQuestReset = DailyQuests.RefreshAvailable;
			}
			else
			{
				IsDailyQuestReset = false;
			}
		}

		/// <summary>
		/// Updates the challenge quest notifier.
		/// </summary>
		public void UpdateChallengeQuestNotifier()
		{
			IsTargasQuestReset = Challenge.CanCreateNewChallenge;
		}

		/// <summary>
		/// Updates the custom quest notifier.
		/// </summary>
		public void UpdateCustomQuestNotifier()
		{
		}
		#endregion
		
		#region Refresh Reset Timer
		/// <summary>
		/// Refreshes the refill reset.
		/// </summary>
		public void RefreshRefillReset()
		{
			DailyQuests.RefreshAvailable = true;
			Challenge.ResetAvailable = true;
			ChallengeCreationCount = 0;

			if (Challenge != null)
			{
				Challenge.IsCurrentChallengePaid = false;
			}

			// Hearts
			hearts = GetHeartsMaximum();

			// Potions
			if (Potions < MaxPotionCount)
			{
				// Free potions become claimable again only while the player is below the potion
				// cap.
				FreePotionsClaimed = false;
			}
		}
		#endregion
		
		#region Win Statistic
		/// <summary>
		/// Inserts the current win.
		/// </summary>
		public void InsertValueIntoWinStatistic(bool hasWon)
		{
			bool carry = hasWon;

			// Shifts the history one place right and drops the oldest. For example, [a, b, c] with
			// a new win w becomes [w, a, b].
			for (int i = 0; i < WinStatistic.Length; ++i)
			{
				bool previous = WinStatistic[i];
				WinStatistic[i] = carry;
				carry = previous;
			}
		}
		#endregion

		#region Enemy Artificial Intelligence
		/// <summary>
		/// Picks the next skill.
		/// </summary>
		/// <param name="skillRangeMultiplier">The factor to use for the skill range.</param>
		/// <param name="maxSkillRange">The maximum skill range found to use for movement.</param>
		/// <returns>
		/// Whether any skill is triggered or not.
		/// </returns>
		public override bool PickNextSkill(float skillRangeMultiplier,
			out float maxSkillRange)
		{
			// Default Skill
			maxSkillRange = 0.0f;
			NextSkill = null;
			
			// Result with best SkillWeight
			if (TargetUnit == null)
			{
				return false;
			}

			// Update Distance values
			float dist = Vector.Distance(Position, TargetUnit.Position);
			float sqrDist = dist * dist;

			// Choosen Skill
			NextSkill = SkillSystem.SelectedSkill;
			
			// While the selected skill is charging, it stays as NextSkill and the method returns
			// false.
			if (!SkillSystem.IsCharging)
			{
				// Create possible skill list
				List<ActiveSkill> possibleSkillsInCastingRange = new List<ActiveSkill>();
				// Collects skills that can activate and are in range with a nonzero probability at
				// this distance. maxSkillRange covers every activatable skill, in range or not.
				for (int i = SkillSystem.Skills.Length - 1; i >= 0; --i)
				{
					ActiveSkill skill = SkillSystem.Skills[i];
					
					// Activation Check
					if (skill != null && skill.CanActivate)
					{
						// Range Check help skills are not included because the target has to be in reach
						float currentSkillRange = (skill.CastingRange + skill.AoERange) * skillRangeMultiplier;
						maxSkillRange = MathHelper.Max(maxSkillRange, currentSkillRange);

						if (dist < currentSkillRange && skill.SkillAIInfo.GetProbability(sqrDist) > 0.0f)
						{
							possibleSkillsInCastingRange.Add(skill);
						}
					}
				}
				
				if (possibleSkillsInCastingRange.Count == 0)
				{
					return false;
				}
				
				if (possibleSkillsInCastingRange.Count == 1)
				{
					NextSkill = possibleSkillsInCastingRange[0];
					return true;
				}
				
				// Use skill depending on skill weight
				float[] skillWeights = new float[possibleSkillsInCastingRange.Count];
				float fullSkillWeight = 0;
				int index = 0;
				foreach (ActiveSkill skill in possibleSkillsInCastingRange)
				{
					skillWeights[index] = skill.SkillAIInfo.GetProbability(sqrDist);
					fullSkillWeight += skillWeights[index];
					++index;
				}
				
				index = 0;
				float previousWeight = 0.0f;
				// Weighted random pick. With weights 1 and 3 the total is 4, a roll up to 1 picks
				// the first skill and above 1 the second.
				float ran = RandomHelper.RandomFloat() * fullSkillWeight;
				foreach (ActiveSkill skill in possibleSkillsInCastingRange)
				{
					if (ran <= previousWeight + skillWeights[index])
					{
						NextSkill = skill;
						return true;
					}

					previousWeight += skillWeights[index];
					++index;
				}
			}

			return false;
		}
		#endregion

		#region Xml Methods
		/// <summary>
		/// Creates from the specified XML node.
		/// </summary>
		/// <param name="node">The XML Node.</param>
		/// <param name="info">The xml info.</param>
		public override void LoadFromXml(XmlNode node, XmlInfo info)
		{
			// Parent Method
			base.LoadFromXml(node, info);

			// Allready Saved Stuff
			TakeExperience(long.Parse(node.GetAttribute(
				ExperienceProperty, false), NumberFormatInfo.InvariantInfo), true);
			Souls = (SecureLong)long.Parse(node.GetAttribute(SoulsProperty, false), NumberFormatInfo.InvariantInfo);
			Potions = int.Parse(node.GetAttribute(PotionsProperty, false), NumberFormatInfo.InvariantInfo);
			
			IList<Item> loadedItems = info.ListFromXml<Item>(node, ItemListProperty);
			
			foreach (Item item in loadedItems)
			{
				AddItem(item);
			}
			
			// Shop Items
			if (!info.CheckVersion(67))
			{
				RandomShopItems = info.ListFromXml<Item>(node, ShopItemListProperty);
			}
			else
			{
				RandomShopItems = info.ListFromXml<Item>(node, RandomShopItemListProperty);
			}
			if (info.CheckVersion(67))
			{
				ShopItems = info.ListFromXml<Item>(node, ShopItemListProperty);
			}
			
			// Inventory
			XmlNode inventorynode = node.GetChild("Inventory", false);
			if (inventorynode != null)
			{
				Inventory = info.LoadFromXml<Inventory>(inventorynode);
			}
			
			// Version 20 Changes
			if (info.CheckVersion(20))
			{
				KilledEnemies = long.Parse(node.GetAttribute(KilledEnemiesProperty, false), NumberFormatInfo.InvariantInfo);
			}
			
			// Version 49 Changes
			if (info.CheckVersion(49))
			{
				UsedPotions = int.Parse(node.GetAttribute(UsedPotionsProperty, false), NumberFormatInfo.InvariantInfo);
				CollectedSouls = (SecureLong)long.Parse(node.GetAttribute(CollectedSoulsProperty, false), NumberFormatInfo.InvariantInfo);
			}

			// Skills
			if (info.CheckVersion(84))
			{
				IList<ActiveSkill> loadedSkills = info.ListFromXml<ActiveSkill>(node, SkillListProperty);
				
				foreach (ActiveSkill skill in loadedSkills)
				{
					SkillSystem.Skills[(int)skill.Type] = skill;
					SkillSystem.Skills[(int)skill.Type].SetCaster(this);
				}
			}
			if (info.CheckVersion(92))
			{
				IList<TypeWrapper> typeList = info.ListFromXml<TypeWrapper>(node, OwnedSkillListProperty);

				foreach (TypeWrapper skillType in typeList)
				{
					if (skillType.Value != null)
					{
						OwnedSkillSet.Add(skillType.Value);
					}
				}
			}
			
			// Skins
			if (info.CheckVersion(94))
			{
				XmlNode loadedEquippedSkin = node.GetChild(EquippedSkinProperty);
				
				if (loadedEquippedSkin != null)
				{
					EquippedSkin = info.LoadFromXml<BasePlayerSkin>(loadedEquippedSkin);
				}
				
				XmlNode loadedEquippedPetSkin = node.GetChild(EquippedPetProperty);
				
				if (loadedEquippedPetSkin != null)
				{
					EquippedPetSkin = info.LoadFromXml<BasePetSkin>(loadedEquippedPetSkin);
				}
			}

			// Free Refresh
			if (info.CheckVersion(98))
			{
				FreeRefreshCount = int.Parse(node.GetAttribute(FreeRefreshCountProperty, false), NumberFormatInfo.InvariantInfo);
			}
			
			// Tutorial
			if (info.CheckVersion(99))
			{
				TutorialState = (MenuTutorialState)int.Parse(node.GetAttribute(TutorialStateProperty, false), NumberFormatInfo.InvariantInfo);
			}

			// Locations
			if (info.CheckVersion(100))
			{
				IList<StringWrapper> locationList = info.ListFromXml<StringWrapper>(node, OwnedLocationsProperty);
				
				foreach (StringWrapper locationId in locationList)
				{
					if (!locationId.Value.Equals(""))
					{
						OwnedLocationSet.Add(locationId.Value);
					}
				}
			}
			
			// Revive
			if (info.CheckVersion(101))
			{
				HasFreeRevive = bool.Parse(node.GetAttribute(ReviveAvailableProperty, false));
			}

			// Free Chests
			if (info.CheckVersion(105))
			{
				FreeChestCount = int.Parse(node.GetAttribute(FreeChestCountProperty, false));
			}

			// Force Unlock
			if (info.CheckVersion(108))
			{
				LeveledUp = bool.Parse(node.GetAttribute(ForceUnlockProperty, false));
			}
			
			// Quest Indices
			if (info.CheckVersion(109))
			{
				LastQuestIndex = int.Parse(node.GetAttribute(LastQuestIndexProperty, false));
				LastCustomIndex = int.Parse(node.GetAttribute(LastCustomIndexProperty, false));
			}
			
			// Last Level Settings
			if (info.CheckVersion(110))
			{
				LastSelectedLevelId = int.Parse(node.GetAttribute(LastLevelIdProperty, false));

				// The saved difficulty is read only when a level id was stored. Otherwise the
				// getter falls back to the hero level.
				if (LastSelectedLevelId > 0)
				{
					LastSelectedDifficultyLevel = int.Parse(node.GetAttribute(LastDifficultyProperty, false));
				}
			}

			// Campaign Instance
			if (info.CheckVersion(119, 120))
			{
				usePreviousCampaignLevel = true;
			}
			
			if (info.CheckVersion(119))
			{
				// Last Solved Level
				XmlNode meta = node.GetChild("CampaignLevelMetaInfo");
				CampaignLevelMetaInfo loadedInfo = new CampaignLevelMetaInfo();
				loadedInfo.LoadFromXml(meta, info);
				lastSolvedCampaignLevel = loadedInfo;
			}
			
			// Fix up bug with not showing the first campaign level to newly registered users
			if (TutorialState == MenuTutorialState.Finished)
			{
				// After the tutorial, campaign 1 progress below level 4 is raised to chapter 1,
				// level 4.
				if (lastSolvedCampaignLevel.CampaignId == 0 || lastSolvedCampaignLevel.CampaignId == 1)
				{
					if (lastSolvedCampaignLevel.LevelId < 4)
					{
						lastSolvedCampaignLevel.CampaignId = 1;
						lastSolvedCampaignLevel.ChapterId = 1;
						lastSolvedCampaignLevel.LevelId = 4;
					}
				}
			}
			
			// Essences
			if (info.CheckVersion(126))
			{
				Essences[0] = (SecureLong)long.Parse(node.GetAttribute(LightEssenceProperty, false), NumberFormatInfo.InvariantInfo);
				Essences[1] = (SecureLong)long.Parse(node.GetAttribute(FireEssenceProperty, false), NumberFormatInfo.InvariantInfo);
				Essences[2] = (SecureLong)long.Parse(node.GetAttribute(EarthEssenceProperty, false), NumberFormatInfo.InvariantInfo);
				Essences[3] = (SecureLong)long.Parse(node.GetAttribute(WaterEssenceProperty, false), NumberFormatInfo.InvariantInfo);
				Essences[4] = (SecureLong)long.Parse(node.GetAttribute(AirEssenceProperty, false), NumberFormatInfo.InvariantInfo);
			}
			
			if (info.CheckVersion(127))
			{
				CollectedEssences = (SecureLong)long.Parse(node.GetAttribute(CollectedEssencesProperty, false), NumberFormatInfo.InvariantInfo);
			}
			
			// Mythical items
			if (info.CheckVersion(128))
			{
				MythicalShopItems = info.ListFromXml<Item>(node, MythicalShopItemListProperty);
			}
			
			// Campaign Timestamps
			if (info.CheckVersion(137))
			{
				// Block Reset
				nextBlockResetTimeStamp = DateTime.Parse(node.GetAttribute(BlockResetTimeStampProperty, false), DateTimeFormatInfo.InvariantInfo);
				
				// Quest Reset
				questRefreshTime = DateTime.Parse(node.GetAttribute(QuestRefreshTimeStampProperty, false), DateTimeFormatInfo.InvariantInfo);
				
				// Next Block Id
				nextBlockId = int.Parse(node.GetAttribute(NextBlockIdProperty, false), NumberFormatInfo.InvariantInfo);
				
				// Quest Slot Unlocks
				string slotString = node.GetAttribute(DifficultySlotsProperty, false);
				ConvertDifficultySlotsToArray(slotString);
			}

			// Daily Quests
			if (info.CheckVersion(139))
			{
				XmlNode dailyQuestNode = node.GetChild("DailyQuest");

				if (dailyQuestNode != null)
				{
					// Quests are initialised right after their data loads, and only when a
					// DailyQuest node exists.
					DailyQuests.LoadFromXml(dailyQuestNode, info);
					DailyQuests.InitializeDailyQuests();
				}
			}

			// Health
			if (info.CheckVersion(143))
			{
				TimeOfMenuHealthSave = DateTime.Parse(node.GetAttribute(TimeOfMenuHealthProperty, false), DateTimeFormatInfo.InvariantInfo);
				MenuHealth = float.Parse(node.GetAttribute(MenuHealthProperty, false), NumberFormatInfo.InvariantInfo);
				NumberOfRecoveries = int.Parse(node.GetAttribute(NumberRecoveriesProperty, false), NumberFormatInfo.InvariantInfo);
			}

			if (info.CheckVersion(144))
			{
				recoveryResetDate = DateTime.Parse(node.GetAttribute(RecoveryResetDateProperty, false), DateTimeFormatInfo.InvariantInfo);
			}

			if (info.CheckVersion(145))
			{
				PlayedLevelsThisDay = int.Parse(node.GetAttribute(PlayedLevelsThisDayProperty, false), NumberFormatInfo.InvariantInfo);
				float menuHealth = float.Parse(node.GetAttribute(MenuHealthProperty, false), NumberFormatInfo.InvariantInfo);
			}

			// World Map
			if (info.CheckVersion(146))
			{
				// Unlock Campaign Chapter
				unlockedChapters = int.Parse(node.GetAttribute(UnlockedChaptersProperty, false), NumberFormatInfo.InvariantInfo);
				// Unlocked chapters never fall below the chapter of the last solved level.
				if (unlockedChapters < lastSolvedCampaignLevel.ChapterId)
				{
					unlockedChapters = lastSolvedCampaignLevel.ChapterId;
				}
				
				// Hearts
				hearts = int.Parse(node.GetAttribute(HeartsProperty, false), NumberFormatInfo.InvariantInfo);
				// Re-clamps the loaded hearts into 0 through MaxHearts.
				SetHearts(hearts);
				startHeartTimer = DateTime.Parse(node.GetAttribute(HeartsRegainTimerProperty, false), DateTimeFormatInfo.InvariantInfo);
			}
			
			// Defence units
			if (info.CheckVersion(149))
			{
				IList<TypeWrapper> defenceList = info.ListFromXml<TypeWrapper>(node, DefenceUnitListProperty);

				foreach (TypeWrapper defenceType in defenceList)
				{
					if (defenceType.Value != null)
					{
						DefenseUnits.Add(new DefenseEnemy(defenceType.Value));
					}
				}
			}

			// Win Statistics
			if (info.CheckVersion(151))
			{
				HighestCampaignDifficulty = int.Parse(node.GetAttribute(HighestCampaignDifficultyProperty, false), NumberFormatInfo.InvariantInfo);
				
				string winStatistic = node.GetAttribute(WinStatisticProperty, false);
				int count = WinStatistic.Length;
				// Extra characters beyond the three stored results are ignored, and missing ones
				// keep their defaults.
				for (int i = 0; i < winStatistic.Length; ++i)
				{
					if (i < count)
					{
						WinStatistic[i] = winStatistic[i].Equals('1') ? true : false;
					}
				}
			}
			
			// Campaign Difficulty
			if (info.CheckVersion(152))
			{
				CurrentCampaignDifficulty = int.Parse(node.GetAttribute(CurrentCampaignDifficultyProperty, false), NumberFormatInfo.InvariantInfo);
			}
			
			// Highest Campaign Level Played
			if (info.CheckVersion(153))
			{
				HighestLevelPlayed = int.Parse(node.GetAttribute(HighestLevelPlayedProperty, false), NumberFormatInfo.InvariantInfo);
			}
			
			// Locked Locations
			if (info.CheckVersion(154))
			{
				IList<StringWrapper> locationList = info.ListFromXml<StringWrapper>(node, LockedCustomLocationsProperty);
				
				foreach (StringWrapper locationId in locationList)
				{
					if (!locationId.Value.Equals(""))
					{
						LockedCustomLocationSet.Add(locationId.Value);
					}
				}
				
				customRefreshTime = DateTime.Parse(node.GetAttribute(LockedCustomTimerProperty, false), DateTimeFormatInfo.InvariantInfo);
			}

			// Challenge Quest
			if (info.CheckVersion(158))
			{
				XmlNode challengeNode = node.GetChild ("ChallengeQuest");
				
				Challenge = info.LoadFromXml<ChallengeQuest> (challengeNode);
			}
			
			// Daily Quest Refresh
			if (info.CheckVersion(161))
			{
				DailyQuestRefreshCount = int.Parse(node.GetAttribute (DailyQuestRefreshCountProperty, false), NumberFormatInfo.InvariantInfo);
				FreePotionsClaimed = bool.Parse(node.GetAttribute (FreePotionsClaimedProperty, false));
			}

			// Challenges
			if (info.CheckVersion(162))
			{
				ChallengeIsFree = bool.Parse(node.GetAttribute (ChallengeIsFreeProperty, false));
				ChallengeCreationCount = int.Parse(node.GetAttribute (ChallengeCreationCountProperty, false), NumberFormatInfo.InvariantInfo);
			}

			// Hero form, boosters and social defence; files written before them keep the defaults
			if (node.GetAttribute(ShapeIdProperty, false) != "")
			{
				ShapeId = (SkinId)Enum.Parse(typeof(SkinId), node.GetAttribute(ShapeIdProperty, false));
				CurrentFreeHero = (SkinId)Enum.Parse(typeof(SkinId), node.GetAttribute(CurrentFreeHeroProperty, false));
				BackupShape = node.GetAttribute(BackupShapeProperty, false);
				string booster = node.GetAttribute(BoosterProperty, false);
				for (int i = 0; i < Booster.Length && i < booster.Length; i++)
				{
					Booster[i] = booster[i] == '1';
				}
				ShowCampaignCompletedPopup = bool.Parse(node.GetAttribute(ShowCampaignCompletedPopupProperty, false));
				LastClanMessageTimeStamp = DateTime.Parse(node.GetAttribute(LastClanMessageTimeStampProperty, false), DateTimeFormatInfo.InvariantInfo);
				DefenseLevel = int.Parse(node.GetAttribute(DefenseLevelProperty, false), NumberFormatInfo.InvariantInfo);
				DefensePoints = long.Parse(node.GetAttribute(DefensePointsProperty, false), NumberFormatInfo.InvariantInfo);
				DefenseRefreshCount = int.Parse(node.GetAttribute(DefenseRefreshCountProperty, false), NumberFormatInfo.InvariantInfo);
				OwnedDefenseWaveCount = int.Parse(node.GetAttribute(OwnedDefenseWaveCountProperty, false), NumberFormatInfo.InvariantInfo);
				SocialModePotions = int.Parse(node.GetAttribute(SocialModePotionsProperty, false), NumberFormatInfo.InvariantInfo);
				DefenseUnits = new List<DefenseEnemy>(info.ListFromXml<DefenseEnemy>(node, DefenseUnitListProperty));
				DefenseShopUnits = new List<DefenseEnemy>(info.ListFromXml<DefenseEnemy>(node, DefenseShopUnitListProperty));
			}
		}
		
		/// <summary>
		/// Saves to xml.
		/// </summary>
		/// <param name="parentNode">The parent node.</param>
		/// <param name="info">The xml info.</param>
		/// <returns>The unit saved as xml.</returns>
		public override XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
		{
			// Parent Method
			XmlNode result = base.SaveToXml(parentNode, info);
			
			// Save privat Values
			result.AddAttribute(ExperienceProperty, ((long)Experience).ToString(NumberFormatInfo.InvariantInfo));
			result.AddAttribute(SoulsProperty, ((long)Souls).ToString(NumberFormatInfo.InvariantInfo));
			result.AddAttribute(CollectedSoulsProperty, ((long)CollectedSouls).ToString(NumberFormatInfo.InvariantInfo));
			result.AddAttribute(PotionsProperty, Potions.ToString(NumberFormatInfo.InvariantInfo));
			
			// Set UsedPotions
			result.AddAttribute(UsedPotionsProperty, UsedPotions.ToString(NumberFormatInfo.InvariantInfo));

			// Update Items
			List<Item> items = new List<Item>();
			for (int i = 0; i < Items.Length; ++i)
			{
				if (Items[i] != null)
				{
					items.Add(Items[i]);
				}
			}
			info.ListToXml<Item>(result, ItemListProperty, items);
			
			// Shop Items
			info.ListToXml<Item>(result, RandomShopItemListProperty, RandomShopItems);
			info.ListToXml<Item>(result, ShopItemListProperty, ShopItems);
			
			// Inventory
			if (Inventory != null)
			{
				Inventory.SaveToXml(result, info);
			}

			result.AddAttribute(KilledEnemiesProperty, KilledEnemies.ToString(NumberFormatInfo.InvariantInfo));
			
			IList<ActiveSkill> skillList = new List<ActiveSkill>();
			SkillSystem.ForEachSkill((ActiveSkill skill) =>
			{
				skillList.Add(skill);

				return true;
			});
			info.ListToXml<ActiveSkill>(result, SkillListProperty, skillList);
			
			// Owned Skills
			IList<TypeWrapper> skillTypeList = new List<TypeWrapper>();
			
			foreach (Type skillType in OwnedSkillSet)
			{
				skillTypeList.Add(new TypeWrapper(skillType));
			}

			info.ListToXml<TypeWrapper>(result, OwnedSkillListProperty, skillTypeList);

			// Skins
			BasePlayerSkin castSkin = EquippedSkin as BasePlayerSkin;
			if (castSkin != null)
			{
				info.SaveToXml<BasePlayerSkin>(result, EquippedSkinProperty, castSkin);
			}
			
			if (EquippedPetSkin != null)
			{
				info.SaveToXml<BasePetSkin>(result, EquippedPetProperty, EquippedPetSkin);
			}

			// Free Refresh
			result.AddAttribute(FreeRefreshCountProperty, FreeRefreshCount.ToString(NumberFormatInfo.InvariantInfo));
			
			// Tutorial
			result.AddAttribute(TutorialStateProperty, ((int)TutorialState).ToString(NumberFormatInfo.InvariantInfo));
			
			// Locations
			List<StringWrapper> locationList = new List<StringWrapper>();
			
			foreach (string locationId in OwnedLocationSet)
			{
				locationList.Add(new StringWrapper(locationId));
			}
			info.ListToXml<StringWrapper>(result, OwnedLocationsProperty, locationList);
			
			// Revive
			result.AddAttribute(ReviveAvailableProperty, HasFreeRevive.ToString());
			
			// Free Chests
			result.AddAttribute(FreeChestCountProperty, FreeChestCount.ToString(NumberFormatInfo.InvariantInfo));
			
			// Force Unlock
			result.AddAttribute(ForceUnlockProperty, LeveledUp.ToString());
			
			// Quests
			result.AddAttribute(LastQuestIndexProperty, LastQuestIndex.ToString(NumberFormatInfo.InvariantInfo));
			result.AddAttribute(LastCustomIndexProperty, LastCustomIndex.ToString(NumberFormatInfo.InvariantInfo));
			
			// Last Level Settings
			result.AddAttribute(LastLevelIdProperty, LastSelectedLevelId.ToString(NumberFormatInfo.InvariantInfo));
			result.AddAttribute(LastDifficultyProperty, LastSelectedDifficultyLevel.ToString(NumberFormatInfo.InvariantInfo));
			
			// Campaign Instance
			LastSolvedCampaignLevel.SaveToXml(result, info);
			
			// Essences
			result.AddAttribute(LightEssenceProperty, ((long)Essences[0]).ToString(NumberFormatInfo.InvariantInfo));
			result.AddAttribute(FireEssenceProperty, ((long)Essences[1]).ToString(NumberFormatInfo.InvariantInfo));
			result.AddAttribute(EarthEssenceProperty, ((long)Essences[2]).ToString(NumberFormatInfo.InvariantInfo));
			result.AddAttribute(WaterEssenceProperty, ((long)Essences[3]).ToString(NumberFormatInfo.InvariantInfo));
			result.AddAttribute(AirEssenceProperty, ((long)Essences[4]).ToString(NumberFormatInfo.InvariantInfo));
			
			result.AddAttribute(CollectedEssencesProperty, ((long)CollectedEssences).ToString(NumberFormatInfo.InvariantInfo));
			
			// Mythical items
			info.ListToXml<Item>(result, MythicalShopItemListProperty, MythicalShopItems);
			
			// Campaign Timestamps
			result.AddAttribute(BlockResetTimeStampProperty, nextBlockResetTimeStamp.ToString(DateTimeFormatInfo.InvariantInfo));
			result.AddAttribute(QuestRefreshTimeStampProperty, questRefreshTime.ToString(DateTimeFormatInfo.InvariantInfo));
			result.AddAttribute(NextBlockIdProperty, nextBlockId.ToString(NumberFormatInfo.InvariantInfo));
			result.AddAttribute(DifficultySlotsProperty, ConvertDifficultySlotsToString());

			// Daily Quests
			DailyQuests.SaveToXml(result, info);

			// Health
			result.AddAttribute(MenuHealthProperty, MenuHealth.ToString(NumberFormatInfo.InvariantInfo));
			result.AddAttribute(TimeOfMenuHealthProperty, TimeOfMenuHealthSave.ToString(DateTimeFormatInfo.InvariantInfo));
			result.AddAttribute(NumberRecoveriesProperty, NumberOfRecoveries.ToString(NumberFormatInfo.InvariantInfo));
			result.AddAttribute(RecoveryResetDateProperty, recoveryResetDate.ToString(DateTimeFormatInfo.InvariantInfo));

			// Recovery / Played Levels
			result.AddAttribute(PlayedLevelsThisDayProperty, PlayedLevelsThisDay.ToString(NumberFormatInfo.InvariantInfo));
			
			// World Map
			result.AddAttribute(UnlockedChaptersProperty, unlockedChapters.ToString(NumberFormatInfo.InvariantInfo));
			result.AddAttribute(HeartsProperty, hearts.ToString(NumberFormatInfo.InvariantInfo));
			result.AddAttribute(HeartsRegainTimerProperty, startHeartTimer.ToString(DateTimeFormatInfo.InvariantInfo));

			// Defence: the enemies with their levels (older files kept their types only)
			info.ListToXml<DefenseEnemy>(result, DefenseUnitListProperty, DefenseUnits);
			info.ListToXml<DefenseEnemy>(result, DefenseShopUnitListProperty, DefenseShopUnits);
			result.AddAttribute(DefenseLevelProperty, DefenseLevel.ToString(NumberFormatInfo.InvariantInfo));
			result.AddAttribute(DefensePointsProperty, ((long)DefensePoints).ToString(NumberFormatInfo.InvariantInfo));
			result.AddAttribute(DefenseRefreshCountProperty, DefenseRefreshCount.ToString(NumberFormatInfo.InvariantInfo));
			result.AddAttribute(OwnedDefenseWaveCountProperty, OwnedDefenseWaveCount.ToString(NumberFormatInfo.InvariantInfo));
			result.AddAttribute(SocialModePotionsProperty, SocialModePotions.ToString(NumberFormatInfo.InvariantInfo));
			result.AddAttribute(LastClanMessageTimeStampProperty, LastClanMessageTimeStamp.ToString(DateTimeFormatInfo.InvariantInfo));

			// Hero form and boosters
			result.AddAttribute(ShapeIdProperty, ShapeId.ToString());
			result.AddAttribute(CurrentFreeHeroProperty, CurrentFreeHero.ToString());
			result.AddAttribute(BackupShapeProperty, BackupShape);
			result.AddAttribute(BoosterProperty, string.Concat(Booster.Select(equipped => equipped ? "1" : "0")));
			result.AddAttribute(ShowCampaignCompletedPopupProperty, ShowCampaignCompletedPopup.ToString());
			
			// Win Statistics
			string winStatistic = "";
			for (int i = 0; i < WinStatistic.Length; ++i)
			{
				if (WinStatistic[i])
				{
					winStatistic += "1";
				}
				else
				{
					winStatistic += "0";
				}
			}
			result.AddAttribute(WinStatisticProperty, winStatistic);
			result.AddAttribute(HighestCampaignDifficultyProperty, HighestCampaignDifficulty.ToString(NumberFormatInfo.InvariantInfo));
			
			result.AddAttribute(CurrentCampaignDifficultyProperty, CurrentCampaignDifficulty.ToString(NumberFormatInfo.InvariantInfo));
			
			// Highest Campaign Level Played
			result.AddAttribute(HighestLevelPlayedProperty, HighestLevelPlayed.ToString(NumberFormatInfo.InvariantInfo));
			
			// Locked locations
			List<StringWrapper> customList = new List<StringWrapper>();
			
			foreach (string location in LockedCustomLocationSet)
			{
				customList.Add(new StringWrapper(location));
			}

			info.ListToXml<StringWrapper>(result, LockedCustomLocationsProperty, customList);
			result.AddAttribute(LockedCustomTimerProperty, customRefreshTime.ToString(DateTimeFormatInfo.InvariantInfo));
			
			// Challenge Quest
			Challenge.SaveToXml(result, info);
			
			// Daily Quest Refresh
			result.AddAttribute(DailyQuestRefreshCountProperty, DailyQuestRefreshCount.ToString(NumberFormatInfo.InvariantInfo));
			result.AddAttribute (FreePotionsClaimedProperty, FreePotionsClaimed.ToString());

			// Challenges
			result.AddAttribute (ChallengeIsFreeProperty, ChallengeIsFree.ToString());
			result.AddAttribute (ChallengeCreationCountProperty, ChallengeCreationCount.ToString(NumberFormatInfo.InvariantInfo));

			// Return
			return result;
		}
		#endregion

		#region Network Methods
		/// <summary>
		/// Writes the unit to a stream.
		/// </summary>
		/// <param name="writer">The writer.</param>
		/// <param name="mode">The read write mode.</param>
		public override void WriteToStream(BinaryWriter writer, ReadWriteMode mode)
		{
			// Update Parent
			base.WriteToStream(writer, mode);
			
			// Host -> Client
			if (mode == ReadWriteMode.Full)
			{
				// Sync
				writer.Write((long)Experience);
				writer.Write((long)Souls);
				writer.Write(Potions);
				
				// Equipment
				ObjectHelper.WriteToStream(writer, mode, EquippedSkin);
				
				List<BasePetSkin> equippedPetSkins = new List<BasePetSkin>();
				if (EquippedPetSkin != null)
				{
					equippedPetSkins.Add(EquippedPetSkin);
				}
				ObjectHelper.ListToStream<BasePetSkin>(writer, mode, equippedPetSkins);
				
				List<Item> updatedItems = new List<Item>();
				for (int i = 0; i < Items.Length; ++i)
				{
					if (Items[i] != null)
					{
						updatedItems.Add(Items[i]);
					}
				}
				ObjectHelper.ListToStream<Item>(writer, mode, updatedItems);
			}
		}
		
		/// <summary>
		/// Reads the unit from a stream.
		/// </summary>
		/// <param name="reader">The reader.</param>
		/// <param name="mode">The read write mode.</param>
		public override void ReadFromStream(BinaryReader reader, ReadWriteMode mode)
		{
			// Update Parent
			base.ReadFromStream(reader, mode);
			
			// Host -> Client
			if (mode == ReadWriteMode.Full)
			{
				// Sync
				Experience = 0;
				long loadedExperience = reader.ReadInt64();
				// Passed as loading, so the host's value triggers no shop changes, effects or
				// sounds on the client.
				TakeExperience(loadedExperience, true);
				
				Souls = reader.ReadInt64();
				Potions = reader.ReadInt32();
				
				// Equipment
				EquippedSkin = ObjectHelper.ReadFromStream<BasePlayerSkin>(reader, mode);
				
				IList<BasePetSkin> equippedPetSkins = ObjectHelper.ListFromStream<BasePetSkin>(reader, mode);
				if (equippedPetSkins.Count > 0)
				{
					EquippedPetSkin = equippedPetSkins[0];
				}
				
				IList<Item> updatedItems = ObjectHelper.ListFromStream<Item>(reader, mode);
				foreach (Item item in updatedItems)
				{
					AddItem(item);
				}
			}
		}
		#endregion
		#endregion
	}
}
