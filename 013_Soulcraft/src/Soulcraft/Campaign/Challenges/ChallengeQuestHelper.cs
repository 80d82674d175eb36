namespace Soulcraft.Campaign.Challenges
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Soulcraft.Entities.Units.Player;
    using Soulcraft.Level;
    using Soulcraft.Equipment;
    using Soulcraft.Entities.Units;
    using Soulcraft.AttributeModifiers;
    using Soulcraft.AttributeModifiers.AttributeBuffs;
    using Delta.Utilities.Datatypes.AntiHack;


  /// <summary>
  /// This class encompasses the logic that is necessary to handle the Targas Quest: difficulty generation, reward generation etc.
  /// </summary>
  public static class ChallengeQuestHelper
  {
    #region Constants

    /// <summary>
    /// Min multiplier for a generated reward item.
    /// </summary>
    const float MinItemRandom = 0.4f;

    /// <summary>
    /// Max multiplier for a generated reward item.
    /// </summary>
    const float MaxItemRandom = 0.6f;

    #endregion

    #region Static Fields

    /// <summary>
    /// Array containing the different difficulty progressions.
    /// Example usage: [DifficultyProgressArray][Level][2]
    /// </summary>
    static int[][] difficultyProgress;

    /// <summary>
    /// Caches the player levels according to promotion levels.
    /// </summary>
    static int[] challengeBaseLevel;

    #endregion

    #region Static Properties

    /// <summary>
    /// Gets the different difficulty progressions.
    /// </summary>
    /// <value>The difficulty progressions.</value>
    public static int[][] DifficultyProgress
    {
      get
      {
        if (difficultyProgress == null)
        {
          // Each row is one progression of five steps. The first step is always 0, so the first
          // quest starts at the previous level and each later step adds 1 or 2 levels.
          difficultyProgress = new int[][]
          {
            new int[]{ 0, 1, 2, 1, 2 },
            new int[]{ 0, 2, 1, 2, 1 },
            new int[]{ 0, 1, 1, 2, 2 },
            new int[]{ 0, 2, 1, 1, 2 },
            new int[]{ 0, 2, 2, 1, 1 }
          };
        }
        return difficultyProgress;
      }
    }

    /// <summary>
    /// Gets the challenge base levels.
    /// </summary>
    /// <value>The challenge base levels.</value>
    public static int[] ChallengeBaseLevel
    {
      get
      {
        if (challengeBaseLevel == null)
        {
          // Indexed by promotion level. Some levels repeat (6, 6 and 11, 11), so neighbouring
          // promotions can share one base level.
          challengeBaseLevel = new int[] { 1, 2, 3, 4, 5, 6, 6, 7, 8, 9, 10, 11, 11, 12, 13, 14, 15, 16, 16, 17, 18, 18, 19, 20, 21, 22, 23, 24, 25, 25, 26, 27, 28, 29, 30, 31, 32, 33, 34, 35, 36, 37, 38, 39, 39, 40, 41, 42, 43, 44, 45, 46, 47, 48, 48, 49, 50, 51, 52, 53, 54, 55, 56, 57, 58, 59, 60, 61, 62, 63, 64, 65, 66, 67, 68, 69, 70, 71, 72, 73, 74, 75, 76, 77, 78, 79, 80, 81, 82, 83, 84 };
        }
        return challengeBaseLevel;
      }
    }

    #endregion

    #region Public methods

    /// <summary>
    /// This function returns the number of quests in the goven difficulty progression.
    /// </summary>
    public static int GetMaxProgressCount(int difficultyProgressId)
    {

      return DifficultyProgress[difficultyProgressId].Length;
    }

    /// <summary>
    /// Returns the absolute number that defines how much needs to be added to the player's
    /// level to land on the same difficulty type ignoring the run's progress.
    /// </summary>
    /// <returns>The base level modifier.</returns>
    /// <param name="difficultyProgressId">Used for accessing the right difficulty progression array.</param>
    /// <param name="progressCount">The current run's progress.</param>
    public static int GetBaseLevelModifier(int difficultyProgressId, int progressCount)
    {
      int fullRun = 0;
      // Clamps the sum to the length of the progression, so a progress count past the end adds up
      // the whole row and never reads out of range.
      int bounds =  DifficultyProgress[difficultyProgressId].Length > progressCount ? progressCount : DifficultyProgress[difficultyProgressId].Length;
      // For example, row { 0, 2, 1, 2, 1 } with progressCount 3 gives 0 + 2 + 1 = 3.
      for (int i =0; i<bounds; i++){
        fullRun += DifficultyProgress[difficultyProgressId][i];
      }

      return fullRun;
    }

    /// <summary>
    /// This function takes the desired location and game mode and returns the corresponding level.
    /// </summary>
    /// <returns>The challenge quest.</returns>
    /// <param name="questData">Quest data holding location, game mode and difficulty.</param>
    public static MetaLevel CreateChallengeQuest(ChallengeQuestData questData)
    {
      MetaLevel metaLevel = MetaLevelData.Get(questData.Location, questData.GameMode);
      metaLevel.Difficulty = questData.Difficulty;
      metaLevel.DifficultyLevel = questData.DifficultyLevel;
      metaLevel.LevelType = LevelType.TargasQuest;
      return metaLevel;
    }

    /// <summary>
    /// Assembles the quest data that is necessary to create the next quest in the progression.
    /// </summary>
    /// <returns>The quest data.</returns>
    /// <param name="player">Current player.</param>
    /// <param name="blockedLocationId">The Location id that is already used in the prior progression.</param>
    /// <param name="progressCount">The current run's progress.</param>
    /// <param name="previousLevel">Previous quest level as a base for the next quest.</param>
    /// <param name="difficultyProgressId">The chosen difficulty progression.</param>
    /// <param name="selectionId">The chosen "Pick Level Order" option.</param>
    public static ChallengeQuestData AssembleQuestData(BasePlayer player, int blockedLocationId, int progressCount,
      int previousLevel, int difficultyProgressId, int selectionId)
    {
      // progressCount is 1-based, so it must be at least 1 and no more than the row length. Quest
      // 1 reads index 0, which adds 0 to previousLevel.
      int level = previousLevel + DifficultyProgress[difficultyProgressId][progressCount - 1];
      int locationId = GetLocationId(player, blockedLocationId);
      int gameModeId = GetGameMode(selectionId, progressCount);
      // The difficulty type is taken from the player's own level against the quest level, not from
      // the run's progress.
      DifficultyType difficultyType = Soulcraft.Helpers.UnitHelper.DetermineDifficultyType(player.Level, level);
      return new ChallengeQuestData(locationId, gameModeId, level, difficultyType);
    }

    /// <summary>
    /// Gets the initial difficulty progress identifier.
    /// </summary>
    /// <returns>The initial difficulty progress identifier.</returns>
    public static int GetInitialDifficultyProgressId()
    {
      // Returns an index in the range 0 to DifficultyProgress.Length - 1, so it can be used
      // directly as a row index.
      return Delta.Utilities.Helpers.RandomHelper.RandomInt(ChallengeQuestHelper.DifficultyProgress.Length);
    }

    /// <summary>
    /// Gets the initial game mode selection identifier.
    /// </summary>
    /// <returns>The initial game mode selection identifier.</returns>
    public static int GetInitialGameModeSelectionId()
    {
      // Gives a value from 1 to 4, matching the four cases in GetGameMode. Any other value leaves
      // the game mode at -1.
      return Delta.Utilities.Helpers.RandomHelper.RandomInt(4) + 1;
    }

    #endregion

    #region Private methods

    /// <summary>
    /// Gets Location id for the next quest according to the "Pick Location Order" and current progress.
    /// </summary>
    /// <returns>The location identifier.</returns>
    /// <param name="blockedLocationId">Location already used in the prior quest.</param>
    private static int GetLocationId(BasePlayer player, int blockedLocationId)
    {
      List<int> unlockedLocationsId = new List<int>();

      //not using MetaLevelManager to avoid heavy loading of level data on the main thread
      for (int i = 1; i < MetaLevelData.Count; i++)
      {
        // Skips the location used by the previous quest, so two quests in a row never share a
        // location.
        if (i == blockedLocationId)
        {
          continue;
        }
        MetaLocation location = MetaLevelData.Get(i);
        if (location.IsUnlocked(player))
        {
          unlockedLocationsId.Add(i);
        }
      }
      // If no other location is unlocked, the list is empty and indexing it fails. At least one
      // unlocked, unblocked location is required.
      int selectedLocationIndex = Delta.Utilities.Helpers.RandomHelper.RandomInt(unlockedLocationsId.Count);
      return unlockedLocationsId[selectedLocationIndex];
    }

    /// <summary>
    /// Gets GameMode for the next quest according to the "Pick Level Order" and current progress.
    /// </summary>
    /// <returns>The game mode.</returns>
    /// <param name="selectionId">"Pick Level Order" option chosen initially.</param>
    /// <param name="questProgress">Current progress.</param>
    private static int GetGameMode(int selectionId, int questProgress)
    {
      // Stays -1 when the selection or progress is outside 1 to 5. Callers get -1 rather than an
      // exception.
      int gameModeId = -1;
      switch (selectionId)
      {
        case 1: // Play Every Mode
          switch (questProgress)
          {
            case 1:
            case 2:
            case 3:
            case 4:
              gameModeId = questProgress;
              break;
            case 5:
              // Each coin flip picks the first value when the random value is above 0.5, and the
              // second value otherwise.
              gameModeId = Delta.Utilities.Helpers.RandomHelper.RandomFloat() > 0.5f ? 1 : 5;
              break;
          }
          break;
        case 2: // Play every mode twice
          switch (questProgress)
          {
            case 1:
              gameModeId = Delta.Utilities.Helpers.RandomHelper.RandomFloat() > 0.5f ? 1 : 2;
              break;
            case 2:
              gameModeId = Delta.Utilities.Helpers.RandomHelper.RandomFloat() > 0.5f ? 3 : 4;
              break;
            case 3:
              gameModeId = Delta.Utilities.Helpers.RandomHelper.RandomFloat() > 0.5f ? 1 : 5;
              break;
            case 4:
              gameModeId = 3;
              break;
            case 5:
              gameModeId = 1;
              break;
          }
          break;
        case 3: // Play every mode twice out of order
          switch (questProgress)
          {
            case 1:
              gameModeId = 2;
              break;
            case 2:
              gameModeId = Delta.Utilities.Helpers.RandomHelper.RandomFloat() > 0.5f ? 1 : 3;
              break;
            case 3:
              gameModeId = 2;
              break;
            case 4:
              gameModeId = Delta.Utilities.Helpers.RandomHelper.RandomFloat() > 0.5f ? 3 : 4;
              break;
            case 5:
              gameModeId = 5;
              break;
          }
          break;
        case 4: // Random Mode Order
          switch (questProgress)
          {
            case 1:
              gameModeId = Delta.Utilities.Helpers.RandomHelper.RandomFloat() > 0.5f ? 1 : 3;
              break;
            case 2:
              gameModeId = Delta.Utilities.Helpers.RandomHelper.RandomFloat() > 0.5f ? 2 : 4;
              break;
            case 3:
              gameModeId = Delta.Utilities.Helpers.RandomHelper.RandomFloat() > 0.5f ? 3 : 5;
              break;
            case 4:
              gameModeId = Delta.Utilities.Helpers.RandomHelper.RandomFloat() > 0.5f ? 2 : 4;
              break;
            case 5:
              gameModeId = Delta.Utilities.Helpers.RandomHelper.RandomFloat() > 0.5f ? 1 : 5;
              break;
          }
          break;
      }
      return gameModeId;
    }

    /// <summary>
    /// Amount of essence that needs to be paid for the Targa's Quest or that is awarded for finishing the quest.
    /// </summary>
    /// <returns>The awarded amount.</returns>
    /// <param name="playerLevel">Current player's cvlevel.</param>
    private static SecureLong GetAwardAmount(int playerLevel)
    {
      // Grows by 0.15 per level, starting from 0.9. For example, level 10 gives Round(2.4) = 2 and
      // level 20 gives Round(3.9) = 4.
      return new SecureLong( (long)System.Math.Round(0.9D + playerLevel * 0.15D));
    }

    /// <summary>
    /// The amount of essence needed to start the Challenge Quest if it is not free.
    /// </summary>
    /// <returns>The challenge cost.</returns>
    /// <param name="playerLevel">Player level.</param>
    /// <param name="isFree">If set to <c>true</c> is free.</param>
    public static SecureLong GetChallengeCost(int playerLevel, bool isFree)
    {
      if (isFree)
      {
        return new SecureLong(0);
      }
      // The cost is the award amount scaled by the essence cost, so paying for a quest and being
      // rewarded for it stay in proportion.
      return GetAwardAmount(playerLevel) * Soulcraft.Equipment.ItemHelper.EssenceCost;
    }

    /// <summary>
    /// Gets a reward for Targas Quest. Function expects that rewards will always be called at this order.
    /// </summary>
    /// <returns>The challenge reward.</returns>
    /// <param name="modifiedChallengeCount">Modified (reward cap) challenge count.</param>
    /// <param name="playerLevel">Player level.</param>
    /// <param name="enemyLevel">Enemy level.</param>
    /// <param name="playerRace">Player race.</param>
    public static ChallengeQuestReward GetChallengeReward(int modifiedChallengeCount, int playerLevel, int enemyLevel,
                                                          UnitRace playerRace)
    {
      // Drawn once and shared by every branch below, so each case splits on the same value.
      float random = Delta.Utilities.Helpers.RandomHelper.RandomFloat();
      switch (modifiedChallengeCount)
      {
        case 1:
          // Only 1 to 7 are handled. Any other count returns null, so callers must cap the count
          // to this range.
          return CreateBuffEssence(playerLevel, -3, ItemQuality.Common);
        case 2:
          return CreateBuffEssence(playerLevel, 0, ItemQuality.Common);
        case 3:
          if (random <= 0.5f)
          {
            return CreateItem(enemyLevel, -2, EquipmentType.SecondaryGem, playerRace);
          }
          else
          {
            return CreateUpgradeEssence(playerLevel, -3, ItemQuality.Common);
          }
        case 4:
          if (random <= 0.5f)
          {
            return CreateUpgradeEssence(playerLevel, 0, ItemQuality.Common);
          }
          else
          {
            return CreateItem(enemyLevel, -2, EquipmentType.Boots, playerRace);
          }
        case 5:
          if (random <= 0.5f)
          {
            return CreateSpecificItem(enemyLevel, -1, playerRace, SpecificItemType.HelmetDamage);
          }
          else
          {
            return CreateSpecificItem(enemyLevel, -1, playerRace, SpecificItemType.ArmorHealth);
          }
        case 6:
          if (random <= 0.33f)
          {
            return CreateItem(enemyLevel, 0, EquipmentType.Amulet, playerRace);
          }
          else if (random <= 0.66f)
          {
            return CreateItem(enemyLevel, 0, EquipmentType.Weapon, playerRace);
          }
          else
          {
            // Picks equipment type 2 to 5 by numeric value, so the order of the EquipmentType enum
            // matters here.
            EquipmentType equipType = (EquipmentType)(Delta.Utilities.Helpers.RandomHelper.RandomInt(4) + 2);
            // Epic rewards use the player level, while regular items use the enemy level.
            return CreateEpicItem(playerLevel, equipType, playerRace, 3);
          }
        case 7:
          if (random <= 0.5f)
          {
            return CreateEpicItem(playerLevel, EquipmentType.Amulet, playerRace, 3);
          }
          else
          {
            return CreateEpicItem(playerLevel, EquipmentType.Weapon, playerRace, 3);
          }
      }
      return null;
    }

    /// <summary>
    /// Upgrades the given reward. 
    /// It only supports items and essence rewards.
    /// The algorithm currently uses the same level difference increment for Items and for essence.
    /// </summary>
    /// <returns>The upgraded reward</returns>
    /// <param name="currentReward">Reward to be upgraded.</param>
    /// <param name="levelDiff">Value to be added.</param>
    public static ChallengeQuestReward UpgradeReward(ChallengeQuestReward currentReward, int levelDiff)
    {
      switch (currentReward.RewardType)
      {
        case ChallengeRewardType.Item:
        case ChallengeRewardType.EpicItem:
          Item item = currentReward.GetReward<Item>();
          // Upgrades the item in place, and the new reward wraps that same item instance.
          item.Upgrade(levelDiff);
          return new ChallengeQuestReward(currentReward.RewardType, item);

        case ChallengeRewardType.EssenceAir:
        case ChallengeRewardType.EssenceEarth:
        case ChallengeRewardType.EssenceFire:
        case ChallengeRewardType.EssenceLight:
        case ChallengeRewardType.EssenceWater:
          SecureLong value = currentReward.GetReward<SecureLong>();
          // Adds levelDiff straight to the essence amount as a flat increment, not as a level.
          value += levelDiff;
          return new ChallengeQuestReward(currentReward.RewardType, value);
      }

      // Undefined or unknown reward types return null.
      return null;
    }

    /// <summary>
    /// Determine intial currency reward.
    /// </summary>
    /// <returns>The initial challenge reward.</returns>
    /// <param name="playerLevel">Player level.</param>
    public static ChallengeQuestReward GetInitialChallengeReward(int playerLevel)
    {
      // Values 2 to 5 are cast to ChallengeRewardType, so the essence members must sit at those
      // enum values.
      int rewardType = Delta.Utilities.Helpers.RandomHelper.RandomInt(4) + 2;
      return new ChallengeQuestReward((ChallengeRewardType)rewardType, GetAwardAmount(playerLevel));
    }

    /// <summary>
    /// Creates a random buff Essence reward.
    /// </summary>
    /// <returns>The buff essence.</returns>
    /// <param name="level">Current level of the player.</param>
    /// <param name="itemLevelModifier">Item level modifier (increments the item level for the quest).</param>
    /// <param name="quality">Quality.</param>
    private static ChallengeQuestReward CreateBuffEssence(int level, int itemLevelModifier, ItemQuality quality)
    {
      // Picks a random essence type in the same 2 to 5 range as GetInitialChallengeReward.
      int rewardType = Delta.Utilities.Helpers.RandomHelper.RandomInt(4) + 2;
      // The price is computed for an item level offset from the player's level. A negative
      // modifier such as -3 gives a cheaper, smaller reward.
      long value = ItemHelper.GetCraftingBuffPrice(quality, level + itemLevelModifier, level);
      return new ChallengeQuestReward((ChallengeRewardType)rewardType, new SecureLong(value));
    }

    /// <summary>
    /// Creates a Upgrade Essence reward.
    /// </summary>
    /// <returns>The upgrade essence.</returns>
    /// <param name="level">Current level of the player.</param>
    /// <param name="itemLevelModifier">Item level modifier (increments the item level for the quest).</param>
    /// <param name="quality">Quality.</param>
    private static ChallengeQuestReward CreateUpgradeEssence(int level, int itemLevelModifier, ItemQuality quality)
    {
      long value = ItemHelper.GetCraftingBuffPrice(quality, level + itemLevelModifier, level);
      // Upgrade essence is always the Light type.
      return new ChallengeQuestReward(ChallengeRewardType.EssenceLight, new SecureLong(value));
    }

    /// <summary>
    /// Creates an Item reward that may contain a random buff (chance equal to the Equipment's drop chance).
    /// </summary>
    /// <returns>The item.</returns>
    /// <param name="level">Current level of the player.</param>
    /// <param name="itemLevelModifier">Item level modifier (increments the item level for the quest).</param>
    /// <param name="equipmentType">Equipment type.</param>
    /// <param name="unitRace">Unit race.</param>
    private static ChallengeQuestReward CreateItem(int level, int itemLevelModifier, EquipmentType equipmentType,
                                                   UnitRace unitRace)
    {
      // Rolls the item's buff values again into the 0.4 to 0.6 band, so the reward strength is
      // more predictable than a normal drop.
      Item item = ItemHelper.CreateItem(level + itemLevelModifier, level, unitRace, equipmentType, true, true);
      item = ItemHelper.SetNewBuffValueWithinRange(item, ChallengeQuestHelper.MinItemRandom,
                                                   ChallengeQuestHelper.MaxItemRandom);
      return new ChallengeQuestReward(ChallengeRewardType.Item, item);
    }

    /// <summary>
    /// Specific item types that require some specific modifications that the default item creation does not provide.
    /// </summary>
    private enum SpecificItemType
    {
      ArmorMagicResist = 0,
      ArmorHealth = 1,
      HelmetDamage = 2
    }

    /// <summary>
    /// Creates an specific item for reward with some specific modifications.
    /// </summary>
    /// <returns>The specific item.</returns>
    /// <param name="level">Current level of the player.</param>
    /// <param name="itemLevelModifier">Item level modifier (increments the item level for the quest).</param>
    /// <param name="unitRace">Unit race.</param>
    /// <param name="itemType">Item type.</param>
    private static ChallengeQuestReward CreateSpecificItem(int level, int itemLevelModifier, UnitRace unitRace,
                                                      SpecificItemType itemType)
    {
      Item item = null;
      switch (itemType)
      {
        case SpecificItemType.ArmorHealth:
          item = ItemHelper.CreateItem(level + itemLevelModifier, level, unitRace, EquipmentType.Armor, true, true);
          BaseBuff buff = new HealthIncreaseBuff();
          // Clears the default buffs first, so the item carries only the chosen buff before its
          // value is set.
          item.BuffList.Clear();
          item.BuffList.Add(buff);
          item = ItemHelper.SetNewBuffValueWithinRange(item,
                                                       ChallengeQuestHelper.MinItemRandom,
                                                       ChallengeQuestHelper.MaxItemRandom);
          break;

        case SpecificItemType.ArmorMagicResist:
          item = ItemHelper.CreateItem(level + itemLevelModifier, level, unitRace, EquipmentType.Armor, true, true);
          BaseBuff armorBuff = new ArmorIncreaseBuff();
          BaseBuff magicResistanceBuff = new MagicResistanceIncreaseBuff();
          item.BuffList.Clear();
          item.BuffList.Add(armorBuff);
          item.BuffList.Add(magicResistanceBuff);
          item = ItemHelper.SetNewBuffValueWithinRange(item,
                                                       ChallengeQuestHelper.MinItemRandom,
                                                       ChallengeQuestHelper.MaxItemRandom);
          break;

        case SpecificItemType.HelmetDamage:
          item = ItemHelper.CreateItem(level + itemLevelModifier, level, unitRace, EquipmentType.Helmet, true, true);
          BaseBuff damageBuff = new ExtraDamageBuff();
          item.BuffList.Clear();
          item.BuffList.Add(damageBuff);
          item = ItemHelper.SetNewBuffValueWithinRange(item,
                                                       ChallengeQuestHelper.MinItemRandom,
                                                       ChallengeQuestHelper.MaxItemRandom);
          break;
      }
      return new ChallengeQuestReward(ChallengeRewardType.Item, item);
    }

    /// <summary>
    /// Creates an epic Item reward that may contain a random buff (chance equal to the Equipment's drop chance) with an epic modifier 
    /// (3 or 4 extra buffs).
    /// </summary>
    /// <returns>The epic item.</returns>
    /// <param name="level">Current level of the player.</param>
    /// <param name="equipmentType">Equipment type.</param>
    /// <param name="unitRace">Unit race.</param>
    /// <param name="epicModifier">Epic modifier, defines the number of extra buffs on the item.</param>
    private static ChallengeQuestReward CreateEpicItem(int level, EquipmentType equipmentType, UnitRace unitRace,
                                                       int epicModifier)
    {
      Item item = ItemHelper.CreateMythicalItem(level, unitRace, equipmentType, epicModifier);
      item = ItemHelper.SetNewBuffValueWithinRange(item, ChallengeQuestHelper.MinItemRandom,
                                                   ChallengeQuestHelper.MaxItemRandom);
      return new ChallengeQuestReward(ChallengeRewardType.EpicItem, item);
    }

    #endregion
  }
}
