/*
 * Holds one player's run of daily quests: an ordered list of DailyQuestData, a 1-based Progress
 * cursor into it, the reward paid when the run ends, and a free-chest flag. CreateDailyQuest
 * builds a fresh run through DailyQuestHelper. UpdateDailyQuest advances the cursor and pays out
 * once it passes the last quest, and ClaimFreeChest clears the chest flag. The state round-trips
 * through XmlInfo, and after LoadFromXml, InitializeDailyQuests must run so each quest resolves
 * its level from the ids it stored.
 */
using Delta.Utilities.Xml;
using Delta.Utilities.Datatypes.AntiHack;
using Soulcraft.Entities.Units.Player;
using Soulcraft.Equipment;
using Soulcraft.Player;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Soulcraft.Campaign.DailyQuests
{
	/// <summary>
	/// Information about the daily quests.
	/// </summary>
	public class DailyQuest : IXmlSavable
	{
		#region Constants
		public const string DailyQuestKeyword = "DailyQuest";
		const string DailyQuestListKeyword = "DailyQuestList";
		const string ProgressKeyword = "Progress";
		const string RewardTypeKeyword = "RewardType";
		const string RewardKeyword = "Reward";
		const string GoldRewardKeyword = "Gold";
		const string ItemRewardKeyword = "Item";
		const string TimeOfCreationKeyword = "TimeOfCreation";
		const string FreeChestsKeyword = "FreeChests";
		const string RefreshAvailableKeyword = "RefreshAvailable";
		#endregion

		#region Properties
		public IList<DailyQuestData> DailyQuestList {
			get;
			set;
		}

		public DailyQuestRewardType RewardType {
			get;
			private set;
		}

		public Item ItemReward {
			get;
			private set;
		}

		public SecureLong GoldReward {
			get;
			private set;
		}

		public int Progress {
			get;
			private set;
		}

		public bool IsFinished {
			// Progress starts at 1, so a run of three quests is finished once three
			// UpdateDailyQuest calls raise Progress to 4.
			get { return Progress > DailyQuestList.Count; }
		}

		public bool HasFreeChest {
			get;
			private set;
		}

		public DateTime TimeOfCreation {
			get;
			set;
		}

		public bool RefreshAvailable {
			get;
			set;
		}

		public bool IsInitialized {
			get;
			private set;
		}
		#endregion

		#region Methods

		public DailyQuest()
		{
			DailyQuestList = new List<DailyQuestData>();
			RefreshAvailable = false;
			IsInitialized = false;
		}


		/// <summary>
		/// Returns false and leaves the current run untouched when DailyQuestHelper reports
		/// failure; on success every field of the run is replaced.
		/// </summary>
		public bool CreateDailyQuest(BasePlayer player, int playerLevelModifier, bool isGoldmember)
		{
			List<DailyQuestData> newDailyQuests = new List<DailyQuestData>();
			SecureLong goldReward = new SecureLong();
			// New runs always pay gold, which is why ItemReward is cleared below.
			var rewardType = DailyQuestRewardType.Gold;

			if(DailyQuestHelper.CreateDailyQuests(player, playerLevelModifier, ref newDailyQuests, ref goldReward)) {
				// Opens the first quest so play starts at Progress 1; this needs the helper to
				// have returned at least one quest.
				newDailyQuests[0].State = DailyQuestLevelState.Open;
				DailyQuestList = newDailyQuests;
				RewardType = rewardType;
				ItemReward = null;
				GoldReward = goldReward;
				Progress = 1;
				// Stored in UTC and saved with the invariant format, so it reads back the same
				// under any culture.
				TimeOfCreation = DateTime.UtcNow;
				HasFreeChest = false;
				IsInitialized = true;
				return true;
			} else {
				return false;
			}
		}


		/// <summary>
		/// Meant to run after loading: the run counts as initialized only if it holds quests, and
		/// each quest looks up its level from the ids read from XML.
		/// </summary>
		public void InitializeDailyQuests()
		{
			if(DailyQuestList.Count > 0) {
				IsInitialized = true;
			}

			foreach(DailyQuestData dailyQuestData in DailyQuestList) {
				dailyQuestData.InitializeQuestData();
			}
		}


		/// <summary>
		/// Moves to the next quest and returns true only when that step goes past the last one.
		/// Passing giveReward as false finishes the run without paying out or granting the chest.
		/// </summary>
		public bool UpdateDailyQuest(BasePlayer player, bool giveReward)
		{
			Progress++;
			if(Progress > DailyQuestList.Count) {
				if(giveReward) {
					HasFreeChest = true;
					switch(RewardType) {
						case DailyQuestRewardType.Gold:
							// Gold goes to the account held by the root scene, not to the player
							// passed in.
							AccountData accountData = Program.RootScene.AccountData;
							accountData.Gold += GoldReward;
							break;
						case DailyQuestRewardType.Item:
						case DailyQuestRewardType.EpicItem:
							player.TryAddItem(ItemReward);
							break;
					}
				}
				return true;
			} else {
				return false;
			}
		}


		/// <summary>
		/// Always reports success, and clears the flag even when no chest was pending.
		/// </summary>
		public bool ClaimFreeChest()
		{
			HasFreeChest = false;
			return true;
		}


		/// <summary>
		/// Any positive amount only sets the flag; the count itself is not kept.
		/// </summary>
		public void GiveFreeChests(int amount)
		{
			if(amount > 0) {
				HasFreeChest = true;
			}
		}

		#region Save and Load
		// -----------------
		// --- IXmlSavable --
		// -----------------
		public void SetIdentifier(int identifier)
		{
		}


		public int GetIdentifier(bool tellIfIdentifierNeeded)
		{
			return -1;
		}


		public XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
		{
			XmlNode dailyQuestNode = info.SaveToXml(parentNode, DailyQuestKeyword, this);

			// save dailyQuestList
			info.ListToXml(dailyQuestNode, DailyQuestListKeyword, DailyQuestList);

			// prorgess
			dailyQuestNode.AddAttribute(ProgressKeyword, Progress.ToString(NumberFormatInfo.InvariantInfo));

			// reward type
			dailyQuestNode.AddAttribute(RewardTypeKeyword, RewardType.ToString());

			// reward
			XmlNode rewardNode = dailyQuestNode.AddChild(RewardKeyword);
			// Only the field matching RewardType is written, so LoadFromXml reads the type first
			// to know which field to expect.
			switch(RewardType) {
				case DailyQuestRewardType.Gold:
					rewardNode.AddAttribute(GoldRewardKeyword, GoldReward.GetValue().ToString(NumberFormatInfo.InvariantInfo));
					break;
				case DailyQuestRewardType.Item:
				case DailyQuestRewardType.EpicItem:
					ItemReward.SaveToXml(rewardNode, info);
					break;
			}

			// time of creation
			dailyQuestNode.AddAttribute(TimeOfCreationKeyword, TimeOfCreation.ToString(DateTimeFormatInfo.InvariantInfo));

			// free chest
			int value = HasFreeChest ? 1 : 0;
			// Stored as 1 or 0; LoadFromXml treats any positive number as true.
			dailyQuestNode.AddAttribute(FreeChestsKeyword, value.ToString(NumberFormatInfo.InvariantInfo));

			// refresh possible
			dailyQuestNode.AddAttribute(RefreshAvailableKeyword, RefreshAvailable.ToString());

			return dailyQuestNode;
		}


		/// <summary>
		/// Expects the layout SaveToXml writes. The quests' levels stay unresolved, and
		/// IsInitialized unchanged, until InitializeDailyQuests runs.
		/// </summary>
		public void LoadFromXml(XmlNode node, XmlInfo info)
		{
			// load list
			DailyQuestList = info.ListFromXml<DailyQuestData>(node, DailyQuestListKeyword);

			// prorgess
			Progress = int.Parse(node.GetAttribute(ProgressKeyword, false), NumberFormatInfo.InvariantInfo);

			// reward type
			RewardType = (DailyQuestRewardType)Enum.Parse(typeof(DailyQuestRewardType), node.GetAttribute(RewardTypeKeyword, false));

			// reward
			var rewardNode = node.GetChild(RewardKeyword, false);
			switch(RewardType) {
				case DailyQuestRewardType.Gold:
					long value = long.Parse(rewardNode.GetAttribute(GoldRewardKeyword, false), NumberFormatInfo.InvariantInfo);
					GoldReward = new SecureLong(value);
					break;
				case DailyQuestRewardType.Item:
				case DailyQuestRewardType.EpicItem:
					var itemNode = rewardNode.GetChild(ItemRewardKeyword, false);
					// Reads the Item child of the reward node, which is expected to be what
					// Item.SaveToXml wrote there.
					ItemReward = info.LoadFromXml<Item>(itemNode);
					break;
			}

			// time of creation
			if(info.CheckVersion(140)) {
				// Read only when info.CheckVersion(140) passes; otherwise TimeOfCreation keeps its
				// default value.
				TimeOfCreation = DateTime.Parse(node.GetAttribute(TimeOfCreationKeyword, false), DateTimeFormatInfo.InvariantInfo);
			}

			// free chest
			if(info.CheckVersion(155)) {
				// Saves that fail this version check leave HasFreeChest at false.
				int value = int.Parse(node.GetAttribute(FreeChestsKeyword, false), NumberFormatInfo.InvariantInfo);
				HasFreeChest = value > 0;
			}

			//refresh possible
			if(info.CheckVersion(157)) {
				// Saves that fail this version check keep the false set in the constructor.
				RefreshAvailable = Boolean.Parse(node.GetAttribute(RefreshAvailableKeyword, false));
			}
		}
		#endregion
		#endregion
	}
}
