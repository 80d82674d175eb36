/*
 * Holds the campaign's level definitions in one lazily created shared instance and answers
 * lookups, cost and progression queries over them. Load reads the level list from content or from
 * a file under the base directory, sorts it with each level's Compare, and then builds a
 * "Campaign" meta location whose meta levels are linked back to each campaign level. The neighbour
 * and first/last queries rely on that sorted order, so Load should run before them. Until Load
 * succeeds, every query sees an empty list, and the state setters change the loaded levels in
 * place.
 */
using System;
using System.Collections.Generic;

using Delta.Utilities.Xml;
using Delta.ContentSystem.Xml;
using Delta.Utilities.Helpers;

using Delta.Utilities.Datatypes.AntiHack;
using Soulcraft.Progress;
using Soulcraft.Level;
using Soulcraft.Equipment;
using Soulcraft.Entities.Units;

namespace Soulcraft.Campaign
{

	public class CampaignManager : IXmlSavable
	{
		#region Xml

		public static readonly string DefaultFilePath = "CampaignManager.xml";

		private const string CampaignManagerFileKeyword = "CampaignManagerFile";
		private const string CampaignManagerKeyword = "CampaignManager";

		private const string CampaignLevelListKeyword = "CampaignLevels";

		#endregion

		/// <summary>
		/// Created on first access with an empty, unloaded list; callers still have to call Load to
		/// fill it.
		/// </summary>
		public static CampaignManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new CampaignManager();
				}
				return instance;
			}

		}

		private static CampaignManager instance;

		/// <summary>
		/// Set only after a file with a CampaignManager child has been read, so a failed or empty
		/// load can be retried.
		/// </summary>
		private bool isLoaded;
		private IList<CampaignLevel> campaignLevelList;

		/// <summary>
		/// Creates an empty list on first read, so the queries below return null, empty lists or
		/// zero before anything is loaded.
		/// </summary>
		private IList<CampaignLevel> CampaignLevelList
		{
			get
			{
				if (campaignLevelList == null)
				{
					campaignLevelList = new List<CampaignLevel>();
				}
				return campaignLevelList;
			}
			set => campaignLevelList = value;
		}

		/// <summary>
		/// Multiplier for GetLevelSkipCost, kept as a SecureLong like the costs it produces.
		/// </summary>
		private SecureLong SkipLevelCostFactor = 10;

		private CampaignManager()
		{
			isLoaded = false;
		}

		#region Query
		// LevelQueries

		public CampaignLevel GetLevelByMetaInfo(CampaignLevelMetaInfo metaInfo)
		{
			// A null meta info matches nothing instead of being passed to Compare.
			if (metaInfo == null)
			{
				return null;
			}

			foreach (CampaignLevel level in CampaignLevelList)
			{
				if (level.MetaInfo.Compare(metaInfo) == 0)
				{
					return level;
				}
			}
			return null;
		}

		/// <summary>
		/// Returns the first level with this level id in any campaign or chapter, or null.
		/// </summary>
		public CampaignLevel GetLevelDataById(int levelId)
		{
			foreach (CampaignLevel level in CampaignLevelList)
			{
				if (level.LevelId == levelId)
				{
					return level;
				}
			}
			return null;
		}

		public List<CampaignLevel> GetCampaignLevels(int campaignId)
		{
			List<CampaignLevel> chapterList = new List<CampaignLevel>();
			foreach (CampaignLevel level in CampaignLevelList)
			{
				if (level.CampaignId == campaignId)
				{
					chapterList.Add(level);
				}
			}
			return chapterList;
		}

		public List<CampaignLevel> GetChapterLevels(int campaignId, int chapterId)
		{
			List<CampaignLevel> chapterList = new List<CampaignLevel>();
			foreach (CampaignLevel level in CampaignLevelList)
			{
				if (level.CampaignId == campaignId && level.ChapterId == chapterId)
				{
					chapterList.Add(level);
				}
			}
			return chapterList;
		}

		public CampaignLevel GetFirstLevelOfChapter(int campaignId, int chapterId)
		{
			// Collects the chapter's levels and takes the first in list order, which after Load is
			// the lowest by Compare.
			List<CampaignLevel> chapterList = new List<CampaignLevel>();
			foreach (CampaignLevel level in CampaignLevelList)
			{
				if (level.CampaignId == campaignId && level.ChapterId == chapterId)
				{
					chapterList.Add(level);
				}
			}

			if (chapterList.Count != 0)
			{
				return chapterList[0];
			}
			return null;
		}

		public CampaignLevel GetLastLevelOfChapter(int campaignId, int chapterId)
		{
			// Same filter as GetFirstLevelOfChapter, but takes the last match, or null when the
			// chapter has no levels.
			List<CampaignLevel> chapterList = new List<CampaignLevel>();
			foreach (CampaignLevel level in CampaignLevelList)
			{
				if (level.CampaignId == campaignId && level.ChapterId == chapterId)
				{
					chapterList.Add(level);
				}
			}

			if (chapterList.Count != 0)
			{
				return chapterList[chapterList.Count - 1];
			}
			return null;
		}

		public CampaignLevel GetFollowUp(CampaignLevelMetaInfo metaInfo)
		{
			// All-zero ids mean no level has been played yet, so the first level in the list is
			// the follow-up.
			if (metaInfo.CampaignId == 0 && metaInfo.ChapterId == 0 && metaInfo.LevelId == 0 && CampaignLevelList.Count > 0)
			{
				return CampaignLevelList[0];
			}

			// Finds the level equal to metaInfo and returns its successor in list order; the last
			// level, or no match, gives null.
			for (int i = 0; i < CampaignLevelList.Count; i++)
			{
				if (CampaignLevelList[i].Compare(metaInfo) == 0 && (i + 1) < CampaignLevelList.Count) // Search next level 
				{
					return CampaignLevelList[i + 1];
				}
			}

			return null;
		}

		public CampaignLevel GetPrevious(CampaignLevelMetaInfo metaInfo)
		{
			// Any zero id returns null, so a "nothing played" meta info has no previous level.
			if (metaInfo.CampaignId != 0 && metaInfo.ChapterId != 0 && metaInfo.LevelId != 0)
			{
				int prevIndex = -1;
				for (int i = 0; i < CampaignLevelList.Count; i++)
				{
					// When the match is at index 0, prevIndex is -1 and the loop goes on, which
					// ends in null.
					if (CampaignLevelList[i].MetaInfo.Compare(metaInfo) == 0)
					{
						prevIndex = i - 1;
						if (prevIndex >= 0)
						{
							return CampaignLevelList[prevIndex];
						}
					}
				}
			}
			return null;
		}

		public CampaignLevel GetFinalLevel()
		{
			// Requires at least one loaded level; with an empty list the index is -1 and the List
			// indexer throws.
			return CampaignLevelList[CampaignLevelList.Count - 1];
		}

		public List<JournalEntry> GetStorySnippetIds(CampaignLevelMetaInfo target)
		{
			List<JournalEntry> idList = new List<JournalEntry>();

			// Walks the sorted list so the entries come out in campaign order, with each level's
			// title placed before its text.
			foreach (CampaignLevel level in CampaignLevelList)
			{
				// Compare <= 0 keeps every level up to and including target; later levels are left
				// out.
				if (level.MetaInfo.Compare(target) <= 0) // solved levels and current level
				{
					// Empty ids are skipped, and titles are also skipped when the level asks to
					// hide them in the journal.
					if (!level.StoryTitleId.Equals("") && !level.HideTitleInJournal)
					{
						idList.Add(new JournalEntry(level.StoryTitleId, JournalEntryType.Title));
					}
					if (!level.StoryTextId.Equals(""))
					{
						idList.Add(new JournalEntry(level.StoryTextId, JournalEntryType.Text));
					}
				}
			}
			return idList;
		}

		public int CountCampaignLevels(int campaignId)
		{
			int count = 0;
			foreach (CampaignLevel level in CampaignLevelList)
			{
				if (level.CampaignId == campaignId)
				{
					count++;
				}
			}
			return count;
		}

		public int CountChapterLevels(int campaignId, int chapterId)
		{
			int count = 0;
			foreach (CampaignLevel level in CampaignLevelList)
			{
				if (level.CampaignId == campaignId && level.ChapterId == chapterId)
				{
					count++;
				}
			}
			return count;
		}

		public int CountChapters(int campaignId)
		{
			// Collects distinct chapter ids with Contains, so repeated chapters are counted once.
			List<int> chapterList = new List<int>();
			foreach (CampaignLevel level in CampaignLevelList)
			{
				if (level.CampaignId == campaignId && !chapterList.Contains(level.ChapterId))
				{
					chapterList.Add(level.ChapterId);
				}
			}
			return chapterList.Count;
		}

		public SecureLong GetLevelSkipCost(int campaignId, int chapterId, int levelId)
		{
			// Only levelId affects the cost; campaign and chapter are ignored. Example: level 7
			// costs 10 * 7 = 70.
			return SkipLevelCostFactor * levelId;
		}

		public SecureLong GetChapterUnlockCost(int chapterId, UnitRace unitRace)
		{
			// Only pay with angel souls 
			if (unitRace == UnitRace.Angel)
			{
				// Angel costs: chapter 2 is 50 and chapter 3 is 100; any other id costs (chapterId
				// - 1) * 100, so chapter 4 is 300 and chapter 1 is 0.
				switch (chapterId)
				{
					case 2:
						{
							return new SecureLong(50);
						}
					case 3:
						{
							return new SecureLong(100);
						}
					default:
						{
							return new SecureLong((chapterId - 1) * 100);
						}
				}
			}
			// Every other race unlocks chapters for 0.
			return new SecureLong(0);
		}

		#endregion

		#region Setters
		// LevelState

		public void UpdateLevelStates(int campaignId, CampaignLevelMetaInfo openLevelMetaInfo)
		{
			// Only levels of the given campaign change: those before the open level become Solved,
			// the open one Open and later ones Locked.
			foreach (CampaignLevel level in CampaignLevelList)
			{
				if (level.CampaignId == campaignId)
				{
					int result = level.Compare(openLevelMetaInfo);
					// Only results of exactly -1, 0 or 1 are handled; any other value leaves the
					// level's state as it was.
					switch (result)
					{
						case -1:
							{
								level.State = CampaignLevelState.Solved;
								break;
							}
						case 0:
							{
								level.State = CampaignLevelState.Open;
								break;
							}
						case 1:
							{
								level.State = CampaignLevelState.Locked;
								break;
							}

					}

				}
			}
		}

		public void SetLevelState(CampaignLevelMetaInfo metaInfo, CampaignLevelState levelState)
		{
			// Stops at the first matching level, so a duplicate meta info only updates the earlier
			// entry.
			foreach (CampaignLevel level in CampaignLevelList)
			{
				if (metaInfo.Compare(level.MetaInfo) == 0)
				{
					level.State = levelState;
					break;
				}
			}
		}
		#endregion

		#region Operations
		/// <summary>
		/// Called from Load after sorting, so the meta levels are added to the location in campaign
		/// order.
		/// </summary>
		private void CreateCampaignLocation()
		{
			MetaLocation location = new MetaLocation("Campaign")
			{
				Name = "location_campaign",
				Description = "location_campaign_desc",
				LocationIconName = "Location66",
				RequiredCharacterLevel = 0
			};

			// Reads the backing field directly; Load sets it through LoadFromXml before calling
			// this.
			foreach (CampaignLevel level in campaignLevelList)
			{
				ProgressData modeProgress = null;
				string ProgressDataName = "";
				// Game modes 1 to 5 choose the mode's progress data, which supplies the mode icon,
				// and its display name key.
				switch (level.GameMode)
				{
					case 1: //Arena
						modeProgress = ProgressManager.Instance.GetProgressData("Arena");
						ProgressDataName = "gamemode_arena";
						break;
					case 2: //Hellgate
						modeProgress = ProgressManager.Instance.GetProgressData("Hellgate");
						ProgressDataName = "gamemode_hellgates";
						break;
					case 3: //Defense
						modeProgress = ProgressManager.Instance.GetProgressData("Defense");
						ProgressDataName = "gamemode_defense";
						break;
					case 4: //Run
						modeProgress = ProgressManager.Instance.GetProgressData("Run");
						ProgressDataName = "gamemode_run";
						break;
					case 5: //Boss
						modeProgress = ProgressManager.Instance.GetProgressData("Boss");
						ProgressDataName = "gamemode_boss";
						break;
				}
				ProgressData progressData = ProgressManager.Instance.GetProgressData(level.LocationProgressDataIdentifier);

				MetaLevel metaLevel = new MetaLevel();
				metaLevel.Name = ProgressDataName;
				// The location id comes from the level's location identifier, and the game mode
				// doubles as the meta level id.
				metaLevel.LocationId = MetaLevelData.GetLocationId(level.LocationProgressDataIdentifier);
				metaLevel.LevelId = level.GameMode;
				// With no file name of its own, the level uses the location's level at index
				// GameMode - 1; for example, GameMode 3 takes Levels[2].
				metaLevel.FileName = level.LevelFileName.Equals("") ? MetaLevelData.Get(metaLevel.LocationId).Levels[metaLevel.LevelId - 1].FileName : level.LevelFileName;
				metaLevel.IconName = progressData.IconName;
				metaLevel.ModeIconName = modeProgress.IconName;
				metaLevel.DifficultyLevel = level.BaseEnemyLevel;

				location.Add(metaLevel);

				// Links the campaign level to the meta level created for it, so later code can
				// reach the playable level from the campaign entry.
				level.MetaLevel = metaLevel;
			}

			MetaLevelData.SetCampaignLocation(location);
		}

		#endregion
		#region Xml

		public void Save(string filename)
		{
			// Wraps the CampaignManager node in a file node, the same layout that Load unwraps
			// with GetChild.
			XmlNode node = new XmlNode(CampaignManagerFileKeyword, true);
			XmlInfo info = new XmlInfo(node, 162, LoadSaveMode.InstanceMode);

			SaveToXml(node, info);

			info.LoadSaveFinished();
			node.Save(filename);
		}

		public void Load(bool fromContent)
		{
			// Repeated calls do nothing once a load has succeeded, so the list is not read or
			// sorted twice and the location is not built again.
			if (isLoaded)
			{
				return;
			}

			XmlNode fileNode = null;
			if (fromContent)
			{
				XmlContent content = new XmlContent(CampaignManagerKeyword);
				fileNode = content.XmlData;
			}
			else
			{
				// The file path is built from the base directory plus Content and DefaultFilePath.
				string fullPath = DirectoryHelper.GetBaseDirectory() + "/Content/" + DefaultFilePath;
				fileNode = XmlNode.LoadFile(fullPath);
			}
			if (fileNode != null)
			{
				XmlInfo info = new XmlInfo(fileNode);
				XmlNode node = fileNode.GetChild(CampaignManagerKeyword, false);
				if (node != null)
				{
					LoadFromXml(node, info);
					// Steps run in this order: read the levels, finish the XmlInfo, sort, then
					// build the location from the sorted list.
					info.LoadSaveFinished();

					isLoaded = true;
					// Sorting needs the concrete List type, so the loaded IList is cast before
					// calling Sort with CompareLevels.
					List<CampaignLevel> tmp = CampaignLevelList as List<CampaignLevel>;
					tmp.Sort(CompareLevels);
					CampaignLevelList = tmp;

					CreateCampaignLocation();
				}
			}
		}

		private int CompareLevels(CampaignLevel first, CampaignLevel second)
		{
			return first.Compare(second);
		}

		/// <summary>
		/// The manager takes no identifier; this call is ignored, and GetIdentifier always returns
		/// -1.
		/// </summary>
		public void SetIdentifier(int identifier)
		{
		}

		public int GetIdentifier(bool tellIfIdentifierNeeded)
		{
			return -1;
		}

		public XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
		{
			XmlNode node = info.SaveToXml<CampaignManager>(parentNode, CampaignManagerKeyword, this);

			info.ListToXml(node, CampaignLevelListKeyword, CampaignLevelList);
			return node;
		}

		/// <summary>
		/// Replaces the whole level list with the one read from the CampaignLevels list node.
		/// </summary>
		public void LoadFromXml(XmlNode node, XmlInfo info)
		{
			CampaignLevelList = info.ListFromXml<CampaignLevel>(node, CampaignLevelListKeyword);
		}

		#endregion

		public class Test
		{
			/// <summary>
			/// Writes 50 random campaign levels to Content\Campaign\CampaignManager.xml. It loads
			/// progress data first and builds the manager through the private constructor instead
			/// of Instance.
			/// </summary>
			public static void CreateRandomList()
			{
				ProgressManager.Instance.Load(true);

				CampaignManager manager = new CampaignManager();
				for (int i = 0; i < 50; i++)
				{
					//Reward
					int first = RandomHelper.RandomInt(5) + 1;
					object rewardValue = null;
					switch (first)
					{
						case 1:
							rewardValue = new SecureLong(RandomHelper.RandomInt(1000));
							break;
						case 2:
							rewardValue = new SecureLong(RandomHelper.RandomInt(1000));
							break;
						case 3:
							int itemId = RandomHelper.RandomInt(40) + 10;
							rewardValue = ItemHelper.CreateItem(itemId, itemId + 1, UnitRace.Angel, true);
							break;
						case 4:
							rewardValue = RandomHelper.RandomInt(3);
							break;
						case 5:
							rewardValue = new SecureLong(RandomHelper.RandomInt(1000));
							break;
					}
					CampaignLevelReward levelReward = new CampaignLevelReward();
					levelReward.RewardType = (CampaignLevelRewardType)first;
					levelReward.RewardValue = rewardValue;

					//metainfo
					int campaignId = 1;
					// Ten levels per chapter, with level ids running through the whole campaign: i
					// = 23 gives chapter 3, level 24.
					int chapterId = (i / 10) + 1;
					int levelId = i + 1;
					string campaignLevelName = "LvL" + levelId + "Chp" + chapterId + "Cmp" + campaignId;
					List<CampaignLevelReward> rewardList = new List<CampaignLevelReward>();
					rewardList.Add(levelReward);

					int baseEnemyLevel = levelId;
					int tilPaperId = RandomHelper.RandomInt(5) + 1;
					CampaignLevelType type = ((CampaignLevelType)(RandomHelper.RandomInt(3) + 1));

					int gameMode = RandomHelper.RandomInt(5) + 1;
					// Values 0 to 6 pick a location name; the default branch cannot be reached
					// with this range.
					int metaLocationId = RandomHelper.RandomInt(7);
					string locationProgressDataIdenditfie = "";
					switch (metaLocationId)
					{
						case 0:
							locationProgressDataIdenditfie = "China";
							break;
						case 1:
							locationProgressDataIdenditfie = "Venice";
							break;
						case 2:
							locationProgressDataIdenditfie = "Egypt";
							break;
						case 3:
							locationProgressDataIdenditfie = "Cambodia";
							break;
						case 4:
							locationProgressDataIdenditfie = "Hamburg";
							break;
						case 5:
							locationProgressDataIdenditfie = "Moscow";
							break;
						case 6:
							locationProgressDataIdenditfie = "New York";
							break;
						default:
							locationProgressDataIdenditfie = "China";
							break;
					}
					string unlockProgressDataIdentifier = "";
					// Boss levels (mode 5) take the location's boss picture name as their unlock
					// identifier and are forced to the Unlock type.
					if(gameMode == 5)
					{
						int index = MetaLevelData.GetLocationId(locationProgressDataIdenditfie);
						MetaLocation location = MetaLevelData.Get(index);
						unlockProgressDataIdentifier = location.BossPictureName;
						type = CampaignLevelType.Unlock;
					}

					CampaignLevel campaignLevel = new CampaignLevel();
					campaignLevel.State = CampaignLevelState.Locked;
					campaignLevel.LevelId = levelId;
					campaignLevel.ChapterId = chapterId;
					campaignLevel.CampaignId = campaignId;
					campaignLevel.Name = "gamemode_boss";
					campaignLevel.LevelFileName = "";
					campaignLevel.LevelReward = rewardList;
					campaignLevel.LocationProgressDataIdentifier = locationProgressDataIdenditfie;

					campaignLevel.BaseEnemyLevel = baseEnemyLevel;
					campaignLevel.GameMode = gameMode;
					campaignLevel.TilePaperId = tilPaperId;
					campaignLevel.Type = type;
					campaignLevel.UnlockProgressDataIdentifier = unlockProgressDataIdentifier;

					manager.CampaignLevelList.Add(campaignLevel);
				}

				// Saves through the same file node layout that Load reads back.
				manager.Save("Content\\Campaign\\CampaignManager.xml");
			}
		}
	}
}
