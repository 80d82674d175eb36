/*
 * Holds the whole state of one player account and turns it into XML and back. Save builds an
 * AccountDataFile root, fills it through SaveToXml and writes it to the base data directory. Load
 * reads the same file, finds the AccountData child and runs LoadFromXml, updating IOState and
 * IsLoaded as it goes. Plain values become attributes written in the invariant culture. The
 * tutorial and reward maps become one attribute per entry, named by prefix plus enum name.
 * Characters, shapes and owned type sets go through XmlInfo as lists. The unlocked reward levels
 * also keep a second map, held only in memory, of the level before the last change.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Delta.Utilities.Datatypes.AntiHack;
using Delta.Utilities.Helpers;
using Delta.Utilities.Xml;
using Soulcraft.Booster;
using Soulcraft.Engine;
using Soulcraft.Entities.Units.Player;
using Soulcraft.UI.Notifications.GoldRewards;
using Soulcraft.UI.Notifications.Tutorial;

namespace Soulcraft.Player
{
    /// <summary>
    /// Everything one account owns: the gold, the characters with their souls and items, the
    /// owned shapes, skins, pets and guardians, the daily claims and the tutorial and reward
    /// progress. It is kept in AccountData.xml under the base data directory and is the savegame
    /// that the server stores.
    /// </summary>
    public class AccountData : IXmlSavable
    {
        #region Constants

        /// <summary>
        /// Version written into saved files; the same version the menu uses for the server upload.
        /// </summary>
        public const int XmlVersion = 162;

        /// <summary>
        /// Name of the file's root node. The account node lives under it with the name AccountData,
        /// where Load looks for it.
        /// </summary>
        public const string AccountDataFileKeyword = "AccountDataFile";
        public const string AccountDataKeyword = "AccountData";
        /// <summary>
        /// File name under the base data directory, shared by Load and Save.
        /// </summary>
        public const string DefaultFilePath = "AccountData.xml";

        /// <summary>
        /// An account holds at most this many characters.
        /// </summary>
        public const int MaxCharacterCount = 6;

        /// <summary>
        /// Attribute names in the saved file. Renaming one makes values saved under the old name
        /// load as their defaults.
        /// </summary>
        private const string UserIdProperty = "UserId";
        private const string UsernameProperty = "Username";
        private const string GoldProperty = "Gold";
        private const string VaultGoldProperty = "VaultGold";
        private const string PremiumProperty = "Premium";
        private const string SyncTimeStampProperty = "SyncTimeStamp";
        private const string LastFriendMessageTimeStampProperty = "LastFriendMessageTimeStamp";
        private const string LastPlayedCharakterIdProperty = "LastPlayedCharakterId";
        private const string CharacterListProperty = "CharacterList";
        private const string ActiveBoosterProperty = "ActiveBooster";
        /// <summary>
        /// Prefix only. Flag i is stored as PermanentBoosters plus i, so PermanentBoosters0 through
        /// PermanentBoosters4 for the five flags.
        /// </summary>
        private const string PermanentBoostersProperty = "PermanentBoosters";
        private const string PermanentItemDiscountLevelProperty = "PermanentItemDiscountLevel";
        private const string PermanentCraftingDiscountLevelProperty = "PermanentCraftingDiscountLevel";
        private const string PotionWellAmountProperty = "PotionWellAmount";
        private const string ApplicationStartsProperty = "ApplicationStarts";
        private const string DaysInRowPlayedProperty = "DaysInRowPlayed";
        private const string LastNewsIdProperty = "LastNewsId";
        private const string ShowTutorialProperty = "ShowTutorial";
        private const string EnableTutorialsProperty = "EnableTutorials";
        private const string RatedProperty = "Rated";
        private const string LikeOnFacebookProperty = "LikeOnFacebook";
        private const string GooglePlusLikeProperty = "GooglePlusLike";
        private const string GotBonusGoldPackage1Property = "GotBonusGoldPackage1";
        private const string GotBonusGoldPackage2Property = "GotBonusGoldPackage2";
        private const string IsFreeDailyGoldClaimedProperty = "IsFreeDailyGoldClaimed";
        private const string IsFreeDailyBoosterClaimedProperty = "IsFreeDailyBoosterClaimed";
        private const string IsFreeDailyChestClaimedProperty = "IsFreeDailyChestClaimed";
        private const string AllowAdFreeGamesProperty = "AllowAdFreeGames";
        private const string AllowHeroRandomizationProperty = "AllowHeroRandomization";
        private const string IsShapeBackupAvailableProperty = "IsShapeBackupAvailable";
        private const string UnlockedAllShapesProperty = "UnlockedAllShapes";
        private const string OwnedShapeListProperty = "OwnedShapeList";
        private const string OwnedSkinListProperty = "OwnedSkinList";
        private const string OwnedPetListProperty = "OwnedPetList";
        private const string OwnedEtherealListProperty = "OwnedEtherealList";
        private const string OwnedGuardianListProperty = "OwnedGuardianList";
        /// <summary>
        /// Prefixes only. Each map entry is stored as the prefix plus the enum value's name, and
        /// reading looks those names up again.
        /// </summary>
        private const string TutorialStateProperty = "TutorialState";
        private const string ClaimedRewardLevelProperty = "ClaimedRewardLevel";
        private const string UnlockedRewardLevelProperty = "UnlockedRewardLevel";

        #endregion

        #region Fields

        /// <summary>
        /// Holds only ids that were set or loaded. Missing ids read as 0.
        /// </summary>
        private readonly Dictionary<DynamicTutorialId, int> tutorialStates;
        private readonly Dictionary<RewardCategory, int> claimedRewardLevels;
        private readonly Dictionary<RewardCategory, int> unlockedRewardLevels;
        /// <summary>
        /// Filled only by SetUnlockedRewardLevel. It is never saved and LoadFromXml clears it.
        /// </summary>
        private readonly Dictionary<RewardCategory, int> preModifyUnlockedRewardLevels;

        #endregion

        #region Properties

        /// <summary>
        /// A fresh account with one default Angel, ready to play.
        /// </summary>
        public static AccountData DefaultAngelAccount
        {
            get
            {
                // A new account is built on every access, so callers never share one.
                AccountData account = new AccountData();
                account.CharacterList.Add(Angel.DefaultAngel);
                // Counts as loaded without any file being read.
                account.IsLoaded = true;
                return account;
            }
        }

        public long UserId { get; set; }
        public string Username { get; set; }

        public SecureLong Gold { get; set; }
        /// <summary>
        /// Gold put aside for gold members, moved to Gold when the vault is opened.
        /// </summary>
        public SecureLong VaultGold { get; set; }
        public bool Premium { get; set; }

        public DateTime SyncTimeStamp { get; set; }
        public DateTime LastFriendMessageTimeStamp { get; set; }

        /// <summary>
        /// LoadFromXml replaces this list with a new one, so a reference taken before a load keeps
        /// pointing at the old list.
        /// </summary>
        public List<BasePlayer> CharacterList { get; private set; }
        public int LastPlayedCharakterId { get; set; }

        public BaseBooster ActiveBooster { get; set; }
        /// <summary>
        /// One flag per essence type, at the type's value minus one.
        /// </summary>
        public bool[] PermanentBoosters { get; private set; }
        public int PermanentItemDiscountLevel { get; set; }
        public int PermanentCraftingDiscountLevel { get; set; }
        /// <summary>
        /// Saved through an int cast and read back as an int.
        /// </summary>
        public SecureInt PotionWellAmount { get; set; }

        public int ApplicationStarts { get; set; }
        public int DaysInRowPlayed { get; set; }
        public int LastNewsId { get; set; }
        public bool ShowTutorial { get; set; }
        public bool EnableTutorials { get; set; }
        public bool Rated { get; set; }
        public bool LikeOnFacebook { get; set; }
        public bool GooglePlusLike { get; set; }
        public bool GotBonusGoldPackage1 { get; set; }
        public bool GotBonusGoldPackage2 { get; set; }

        public bool IsFreeDailyGoldClaimed { get; set; }
        public bool IsFreeDailyBoosterClaimed { get; set; }
        public bool IsFreeDailyChestClaimed { get; set; }
        public bool AllowAdFreeGames { get; set; }

        public bool AllowHeroRandomization { get; set; }
        public bool IsShapeBackupAvailable { get; set; }
        public bool UnlockedAllShapes { get; set; }
        public HashSet<string> OwnedShapeSet { get; private set; }
        public HashSet<Type> OwnedSkinSet { get; private set; }
        public HashSet<Type> OwnedPetSet { get; private set; }
        public HashSet<Type> OwnedEtherealSet { get; private set; }
        public HashSet<Type> OwnedGuardianSet { get; private set; }

        /// <summary>
        /// True once the account was read from a file or the server, or was created as a default
        /// account; the start scene waits for it.
        /// </summary>
        public bool IsLoaded { get; set; }
        /// <summary>
        /// Idle at rest, Loading or Saving during Load and Save, and Failed after a load that could
        /// not read the account.
        /// </summary>
        public IOState IOState { get; private set; }

        #endregion

        #region Constructors

        public AccountData()
        {
            this.Username = "";
            this.Gold = 0;
            this.VaultGold = 0;
            // UTC. It also serves as the fallback when a loaded file has no timestamp.
            this.SyncTimeStamp = DateTime.UtcNow;
            // Stored as 0 ticks.
            this.LastFriendMessageTimeStamp = DateTime.MinValue;
            this.CharacterList = new List<BasePlayer>();
            this.PermanentBoosters = new bool[5];
            this.PotionWellAmount = 0;
            // These four start as true, and LoadFromXml keeps the current value when the file
            // lacks them.
            this.ShowTutorial = true;
            this.EnableTutorials = true;
            this.AllowAdFreeGames = true;
            this.AllowHeroRandomization = true;
            this.OwnedShapeSet = new HashSet<string>();
            this.OwnedSkinSet = new HashSet<Type>();
            this.OwnedPetSet = new HashSet<Type>();
            this.OwnedEtherealSet = new HashSet<Type>();
            this.OwnedGuardianSet = new HashSet<Type>();
            this.tutorialStates = new Dictionary<DynamicTutorialId, int>();
            this.claimedRewardLevels = new Dictionary<RewardCategory, int>();
            this.unlockedRewardLevels = new Dictionary<RewardCategory, int>();
            this.preModifyUnlockedRewardLevels = new Dictionary<RewardCategory, int>();
            this.IOState = IOState.Idle;
        }

        #endregion

        #region Methods

        public void UpdateSyncTimeToNow()
        {
            // Always UTC, matching the UTC kind that LoadFromXml gives to stored ticks.
            this.SyncTimeStamp = DateTime.UtcNow;
        }

        /// <summary>
        /// Progress of one dynamic tutorial; 0 until it was started.
        /// </summary>
        public int GetTutorialState(DynamicTutorialId id)
        {
            int state;
            // An id never set returns 0, the same as an id set to 0.
            return this.tutorialStates.TryGetValue(id, out state) ? state : 0;
        }

        public void SetTutorialState(DynamicTutorialId id, int state)
        {
            // Overwrites any earlier state. No range is checked.
            this.tutorialStates[id] = state;
        }

        /// <summary>
        /// Highest reward level of the category that was claimed; 0 if none.
        /// </summary>
        public int GetClaimedRewardLevel(RewardCategory category)
        {
            int level;
            return this.claimedRewardLevels.TryGetValue(category, out level) ? level : 0;
        }

        public void SetClaimedRewardLevel(RewardCategory category, int level)
        {
            // Stored as given, even when it is lower than the current level.
            this.claimedRewardLevels[category] = level;
        }

        /// <summary>
        /// Highest reward level of the category that was earned; 0 if none.
        /// </summary>
        public int GetUnlockedRewardLevel(RewardCategory category)
        {
            int level;
            return this.unlockedRewardLevels.TryGetValue(category, out level) ? level : 0;
        }

        /// <summary>
        /// Raises the unlocked level and keeps the level it had before, which
        /// <see cref="PreModifyUnlockReward"/> returns.
        /// </summary>
        public void SetUnlockedRewardLevel(RewardCategory category, int level)
        {
            // Remembers the old level before overwriting it. Example: the level is 2 and Set(3) is
            // called, so the previous level becomes 2 and the level becomes 3. A second Set(4)
            // moves the previous level up to 3.
            this.preModifyUnlockedRewardLevels[category] = GetUnlockedRewardLevel(category);
            this.unlockedRewardLevels[category] = level;
        }

        /// <summary>
        /// Unlocked level of the category before its last change, so a screen can tell whether a
        /// reward was unlocked just now.
        /// </summary>
        public int PreModifyUnlockReward(RewardCategory category)
        {
            int level;
            // For a category not changed since construction or the last load, this returns the
            // current level, so no change is seen.
            return this.preModifyUnlockedRewardLevels.TryGetValue(category, out level)
                ? level
                : GetUnlockedRewardLevel(category);
        }

        #endregion

        #region Save / Load

        /// <summary>
        /// Reads AccountData.xml from the base data directory. Returns false if there is no such
        /// file; a file that cannot be read leaves IOState at Failed.
        /// </summary>
        public bool Load()
        {
            // The same path that Save writes.
            string filename = Path.Combine(DirectoryHelper.GetBaseDataDirectory(), DefaultFilePath);
            if (!FileHelper.Exists(filename))
            {
                // Only a missing file returns false. IOState is left as it was.
                return false;
            }

            this.IOState = IOState.Loading;
            try
            {
                XmlNode rootNode = XmlNode.LoadFile(filename);
                XmlNode accountNode = rootNode != null ? rootNode.GetChild(AccountDataKeyword, false) : null;
                // A file without an account node counts as a failed read: the method returns true,
                // IOState is Failed and IsLoaded is not touched.
                if (accountNode == null)
                {
                    this.IOState = IOState.Failed;
                    return true;
                }

                XmlInfo info = new XmlInfo(rootNode);
                LoadFromXml(accountNode, info);
                // Runs after all values are read and before the account is marked loaded.
                info.LoadSaveFinished();
                // Set only when LoadFromXml finished without throwing.
                this.IsLoaded = true;
                this.IOState = IOState.Idle;
            }
            catch (Exception ex)
            {
                Log.Warning("Could not load " + filename + ": " + ex.Message);
                this.IOState = IOState.Failed;
            }

            return true;
        }

        /// <summary>
        /// Writes the account to AccountData.xml in the base data directory.
        /// </summary>
        public void Save()
        {
            this.IOState = IOState.Saving;
            XmlNode rootNode = new XmlNode(AccountDataFileKeyword, true);
            // Writes with XmlVersion and instance mode.
            XmlInfo info = new XmlInfo(rootNode, XmlVersion, LoadSaveMode.InstanceMode);
            SaveToXml(rootNode, info);
            info.LoadSaveFinished();
            // Replaces any existing file at that path.
            rootNode.Save(Path.Combine(DirectoryHelper.GetBaseDataDirectory(), DefaultFilePath));
            this.IOState = IOState.Idle;
        }

        #endregion

        #region IXmlSavable Members

        /// <summary>
        /// No identifier is kept: SetIdentifier ignores its argument and GetIdentifier always
        /// returns -1.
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
            // Creates the AccountData node under the given parent. All attributes and lists below
            // go onto it.
            XmlNode node = info.SaveToXml<AccountData>(parentNode, AccountDataKeyword, this);

            // Invariant formatting matches the invariant parsing in ReadLong, so the file reads
            // back the same under any device locale.
            node.AddAttribute(UserIdProperty, this.UserId.ToString(CultureInfo.InvariantCulture.NumberFormat));
            node.AddAttribute(UsernameProperty, this.Username);
            // GetValue gives the plain number to write.
            node.AddAttribute(GoldProperty, this.Gold.GetValue().ToString(CultureInfo.InvariantCulture.NumberFormat));
            node.AddAttribute(VaultGoldProperty, this.VaultGold.GetValue().ToString(CultureInfo.InvariantCulture.NumberFormat));
            // bool.ToString writes True or False, which ReadBool's bool.Parse reads back.
            node.AddAttribute(PremiumProperty, this.Premium.ToString());
            // Only the ticks are stored, not the DateTimeKind. Loading marks them as UTC.
            node.AddAttribute(SyncTimeStampProperty, this.SyncTimeStamp.Ticks.ToString(CultureInfo.InvariantCulture.NumberFormat));
            node.AddAttribute(LastFriendMessageTimeStampProperty, this.LastFriendMessageTimeStamp.Ticks.ToString(CultureInfo.InvariantCulture.NumberFormat));
            node.AddAttribute(LastPlayedCharakterIdProperty, this.LastPlayedCharakterId.ToString(CultureInfo.InvariantCulture.NumberFormat));
            node.AddAttribute(PermanentItemDiscountLevelProperty, this.PermanentItemDiscountLevel.ToString(CultureInfo.InvariantCulture.NumberFormat));
            node.AddAttribute(PermanentCraftingDiscountLevelProperty, this.PermanentCraftingDiscountLevel.ToString(CultureInfo.InvariantCulture.NumberFormat));
            node.AddAttribute(PotionWellAmountProperty, ((int)this.PotionWellAmount).ToString(CultureInfo.InvariantCulture.NumberFormat));
            node.AddAttribute(ApplicationStartsProperty, this.ApplicationStarts.ToString(CultureInfo.InvariantCulture.NumberFormat));
            node.AddAttribute(DaysInRowPlayedProperty, this.DaysInRowPlayed.ToString(CultureInfo.InvariantCulture.NumberFormat));
            node.AddAttribute(LastNewsIdProperty, this.LastNewsId.ToString(CultureInfo.InvariantCulture.NumberFormat));
            node.AddAttribute(ShowTutorialProperty, this.ShowTutorial.ToString());
            node.AddAttribute(EnableTutorialsProperty, this.EnableTutorials.ToString());
            node.AddAttribute(RatedProperty, this.Rated.ToString());
            node.AddAttribute(LikeOnFacebookProperty, this.LikeOnFacebook.ToString());
            node.AddAttribute(GooglePlusLikeProperty, this.GooglePlusLike.ToString());
            node.AddAttribute(GotBonusGoldPackage1Property, this.GotBonusGoldPackage1.ToString());
            node.AddAttribute(GotBonusGoldPackage2Property, this.GotBonusGoldPackage2.ToString());
            node.AddAttribute(IsFreeDailyGoldClaimedProperty, this.IsFreeDailyGoldClaimed.ToString());
            node.AddAttribute(IsFreeDailyBoosterClaimedProperty, this.IsFreeDailyBoosterClaimed.ToString());
            node.AddAttribute(IsFreeDailyChestClaimedProperty, this.IsFreeDailyChestClaimed.ToString());
            node.AddAttribute(AllowAdFreeGamesProperty, this.AllowAdFreeGames.ToString());
            node.AddAttribute(AllowHeroRandomizationProperty, this.AllowHeroRandomization.ToString());
            node.AddAttribute(IsShapeBackupAvailableProperty, this.IsShapeBackupAvailable.ToString());
            node.AddAttribute(UnlockedAllShapesProperty, this.UnlockedAllShapes.ToString());

            for (int i = 0; i < this.PermanentBoosters.Length; i++)
            {
                // For example, index 2 becomes the attribute PermanentBoosters2.
                node.AddAttribute(PermanentBoostersProperty + i, this.PermanentBoosters[i].ToString());
            }

            // Only stored entries are written. Their order does not matter, because loading looks
            // each one up by name.
            foreach (KeyValuePair<DynamicTutorialId, int> state in this.tutorialStates)
            {
                node.AddAttribute(TutorialStateProperty + state.Key, state.Value.ToString(CultureInfo.InvariantCulture.NumberFormat));
            }

            foreach (KeyValuePair<RewardCategory, int> level in this.claimedRewardLevels)
            {
                node.AddAttribute(ClaimedRewardLevelProperty + level.Key, level.Value.ToString(CultureInfo.InvariantCulture.NumberFormat));
            }

            foreach (KeyValuePair<RewardCategory, int> level in this.unlockedRewardLevels)
            {
                // The previous unlocked levels are not written, so after a reload they fall back
                // to the current levels.
                node.AddAttribute(UnlockedRewardLevelProperty + level.Key, level.Value.ToString(CultureInfo.InvariantCulture.NumberFormat));
            }

            info.ListToXml<BasePlayer>(node, CharacterListProperty, this.CharacterList);

            // With no booster the child is left out, and loading then sets ActiveBooster to null.
            if (this.ActiveBooster != null)
            {
                XmlNode boosterNode = node.AddChild(ActiveBoosterProperty);
                this.ActiveBooster.SaveToXml(boosterNode, info);
            }

            // Each string is wrapped as a StringWrapper to go through ListToXml. LoadFromXml
            // unwraps them again.
            List<StringWrapper> shapeList = new List<StringWrapper>();
            foreach (string shape in this.OwnedShapeSet)
            {
                shapeList.Add(new StringWrapper(shape));
            }
            info.ListToXml<StringWrapper>(node, OwnedShapeListProperty, shapeList);

            SaveTypeSet(node, info, OwnedSkinListProperty, this.OwnedSkinSet);
            SaveTypeSet(node, info, OwnedPetListProperty, this.OwnedPetSet);
            SaveTypeSet(node, info, OwnedEtherealListProperty, this.OwnedEtherealSet);
            SaveTypeSet(node, info, OwnedGuardianListProperty, this.OwnedGuardianSet);

            return node;
        }

        /// <summary>
        /// Reads the account from its node. Values a file does not hold keep their defaults.
        /// </summary>
        public void LoadFromXml(XmlNode node, XmlInfo info)
        {
            // Missing values fall back in two ways: some keep the instance's current value
            // (UserId, Premium, timestamps, tutorial flags), others reset to 0 or false (gold,
            // counters, claims). Loading into a used instance therefore keeps the first group and
            // clears the second.
            this.UserId = ReadLong(node, UserIdProperty, this.UserId);
            this.Username = node.GetAttribute(UsernameProperty, false);
            this.Gold = ReadLong(node, GoldProperty, 0);
            this.VaultGold = ReadLong(node, VaultGoldProperty, 0);
            this.Premium = ReadBool(node, PremiumProperty, this.Premium);
            // The stored ticks become a UTC DateTime. For example, 0 gives DateTime.MinValue.
            this.SyncTimeStamp = new DateTime(ReadLong(node, SyncTimeStampProperty, this.SyncTimeStamp.Ticks), DateTimeKind.Utc);
            this.LastFriendMessageTimeStamp = new DateTime(ReadLong(node, LastFriendMessageTimeStampProperty, this.LastFriendMessageTimeStamp.Ticks), DateTimeKind.Utc);
            // The number is read as a long and then cast to int.
            this.LastPlayedCharakterId = (int)ReadLong(node, LastPlayedCharakterIdProperty, 0);
            this.PermanentItemDiscountLevel = (int)ReadLong(node, PermanentItemDiscountLevelProperty, 0);
            this.PermanentCraftingDiscountLevel = (int)ReadLong(node, PermanentCraftingDiscountLevelProperty, 0);
            this.PotionWellAmount = (int)ReadLong(node, PotionWellAmountProperty, 0);
            this.ApplicationStarts = (int)ReadLong(node, ApplicationStartsProperty, 0);
            this.DaysInRowPlayed = (int)ReadLong(node, DaysInRowPlayedProperty, 0);
            this.LastNewsId = (int)ReadLong(node, LastNewsIdProperty, 0);
            this.ShowTutorial = ReadBool(node, ShowTutorialProperty, this.ShowTutorial);
            this.EnableTutorials = ReadBool(node, EnableTutorialsProperty, this.EnableTutorials);
            this.Rated = ReadBool(node, RatedProperty, false);
            this.LikeOnFacebook = ReadBool(node, LikeOnFacebookProperty, false);
            this.GooglePlusLike = ReadBool(node, GooglePlusLikeProperty, false);
            this.GotBonusGoldPackage1 = ReadBool(node, GotBonusGoldPackage1Property, false);
            this.GotBonusGoldPackage2 = ReadBool(node, GotBonusGoldPackage2Property, false);
            this.IsFreeDailyGoldClaimed = ReadBool(node, IsFreeDailyGoldClaimedProperty, false);
            this.IsFreeDailyBoosterClaimed = ReadBool(node, IsFreeDailyBoosterClaimedProperty, false);
            this.IsFreeDailyChestClaimed = ReadBool(node, IsFreeDailyChestClaimedProperty, false);
            this.AllowAdFreeGames = ReadBool(node, AllowAdFreeGamesProperty, this.AllowAdFreeGames);
            this.AllowHeroRandomization = ReadBool(node, AllowHeroRandomizationProperty, this.AllowHeroRandomization);
            this.IsShapeBackupAvailable = ReadBool(node, IsShapeBackupAvailableProperty, false);
            this.UnlockedAllShapes = ReadBool(node, UnlockedAllShapesProperty, false);

            // A missing flag reads as false.
            for (int i = 0; i < this.PermanentBoosters.Length; i++)
            {
                this.PermanentBoosters[i] = ReadBool(node, PermanentBoostersProperty + i, false);
            }

            // Cleared first so no old entries survive. Only names of the current enum values are
            // looked up, so attributes for other names are ignored.
            this.tutorialStates.Clear();
            foreach (DynamicTutorialId id in Enum.GetValues(typeof(DynamicTutorialId)))
            {
                string value = node.GetAttribute(TutorialStateProperty + id, false);
                if (!string.IsNullOrEmpty(value))
                {
                    // Text that is not a number throws here, and Load catches it.
                    this.tutorialStates[id] = int.Parse(value, CultureInfo.InvariantCulture.NumberFormat);
                }
            }

            this.claimedRewardLevels.Clear();
            this.unlockedRewardLevels.Clear();
            // Cleared so that after a load, PreModifyUnlockReward returns the current level for
            // every category.
            this.preModifyUnlockedRewardLevels.Clear();
            foreach (RewardCategory category in Enum.GetValues(typeof(RewardCategory)))
            {
                string claimed = node.GetAttribute(ClaimedRewardLevelProperty + category, false);
                if (!string.IsNullOrEmpty(claimed))
                {
                    this.claimedRewardLevels[category] = int.Parse(claimed, CultureInfo.InvariantCulture.NumberFormat);
                }

                string unlocked = node.GetAttribute(UnlockedRewardLevelProperty + category, false);
                if (!string.IsNullOrEmpty(unlocked))
                {
                    this.unlockedRewardLevels[category] = int.Parse(unlocked, CultureInfo.InvariantCulture.NumberFormat);
                }
            }

            // Assigns a new list rather than filling the old one.
            this.CharacterList = new List<BasePlayer>(info.ListFromXml<BasePlayer>(node, CharacterListProperty));

            XmlNode boosterParent = node.GetChild(ActiveBoosterProperty, false);
            // Two levels are searched: the ActiveBooster child, then the booster node inside it.
            // If either is missing, ActiveBooster becomes null.
            XmlNode boosterNode = boosterParent != null ? boosterParent.GetChild(BaseBooster.BoosterKeyword, false) : null;
            this.ActiveBooster = boosterNode != null ? info.LoadFromXml<BaseBooster>(boosterNode) : null;

            // Cleared and refilled in place, unlike CharacterList, so references to the set stay
            // valid.
            this.OwnedShapeSet.Clear();
            foreach (StringWrapper shape in info.ListFromXml<StringWrapper>(node, OwnedShapeListProperty))
            {
                this.OwnedShapeSet.Add(shape.Value);
            }

            LoadTypeSet(node, info, OwnedSkinListProperty, this.OwnedSkinSet);
            LoadTypeSet(node, info, OwnedPetListProperty, this.OwnedPetSet);
            LoadTypeSet(node, info, OwnedEtherealListProperty, this.OwnedEtherealSet);
            LoadTypeSet(node, info, OwnedGuardianListProperty, this.OwnedGuardianSet);
        }

        private static void SaveTypeSet(XmlNode node, XmlInfo info, string property, HashSet<Type> set)
        {
            // Each Type is wrapped as a TypeWrapper and written as a list under the given name.
            List<TypeWrapper> list = new List<TypeWrapper>();
            foreach (Type type in set)
            {
                list.Add(new TypeWrapper(type));
            }
            info.ListToXml<TypeWrapper>(node, property, list);
        }

        private static void LoadTypeSet(XmlNode node, XmlInfo info, string property, HashSet<Type> set)
        {
            // Cleared and refilled in place. Entries whose Value is null are left out, so the set
            // holds only non-null types.
            set.Clear();
            foreach (TypeWrapper type in info.ListFromXml<TypeWrapper>(node, property))
            {
                if (type.Value != null)
                {
                    set.Add(type.Value);
                }
            }
        }

        private static long ReadLong(XmlNode node, string property, long defaultValue)
        {
            string value = node.GetAttribute(property, false);
            // A missing or empty attribute gives the default. Otherwise long.Parse reads it
            // invariantly: "42" gives 42, and text that is not a number throws.
            return string.IsNullOrEmpty(value) ? defaultValue : long.Parse(value, CultureInfo.InvariantCulture.NumberFormat);
        }

        private static bool ReadBool(XmlNode node, string property, bool defaultValue)
        {
            string value = node.GetAttribute(property, false);
            // A missing or empty attribute gives the default. bool.Parse accepts True or False in
            // any letter case and throws on anything else, such as "1".
            return string.IsNullOrEmpty(value) ? defaultValue : bool.Parse(value);
        }

        #endregion
    }
}
