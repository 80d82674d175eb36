#region usings

using System.Collections.Generic;
using System.Globalization;

using Delta.Utilities.Datatypes;
using Delta.Utilities.Xml;


using Delta.Utilities.Datatypes.AntiHack;
using Soulcraft.Entities.Units.Player;
using Soulcraft.Entities.Units.Skins;
using Soulcraft.Equipment;
using Soulcraft.Level;
using Soulcraft.Player;
using Soulcraft.Progress;
using Soulcraft.Tracking;

#endregion

namespace Soulcraft.Campaign
{
    /// <summary>
    /// Represents a level in a Campaign
    /// </summary>
    public class CampaignLevel : IXmlSavable
    {
        #region Enums Describing GameModes

        /// <summary>
        /// This enum is used to save a mapping. We can add new game modes when using this interface if we want to
        /// </summary>
        private enum GameModeMap
        {
            /// <summary>
            /// An Arena Fight
            /// </summary>
            Arena = 1,

            /// <summary>
            /// Runs over a street
            /// </summary>
            Run,

            /// <summary>
            /// A Dark Hellgate to fight through
            /// </summary>
            Hellgate,

            /// <summary>
            /// The village has to defeat some enemies before a reset
            /// </summary>
            Defense,

            /// <summary>
            /// A Survive the Boss level
            /// </summary>
            Boss
        }

        #endregion

        #region xml properties

        /// <summary>
        /// Describes the xml property for a campaign level
        /// </summary>
        private const string CampaignLevelProperty = "CampaignLevel";

        /// <summary>
        /// Describes the name property
        /// </summary>
        private const string NameProperty = "Name";

        /// <summary>
        /// Describes the level file name property
        /// </summary>
        private const string LevelFileNameProperty = "LevelFileName";

        /// <summary>
        /// Describes the level property
        /// </summary>
        private const string LevelProperty = "Level";

        /// <summary>
        /// Describes the chapter property
        /// </summary>
        private const string ChapterProperty = "Chapter";

        /// <summary>
        /// Describes the campaign property
        /// </summary>
        private const string CampaignProperty = "Campaign";

        /// <summary>
        /// Describes the title property
        /// </summary>
        private const string StoryTitleIdProperty = "StoryTitleId";

        /// <summary>
        /// Describes the hide title property
        /// </summary>
        private const string HideTitleProperty = "HideTitleInJournal";

        /// <summary>
        /// Describes the story text property
        /// </summary>
        private const string StoryTextIdProperty = "StoryTextId";

        /// <summary>
        /// Describes the reward type property
        /// </summary>
        private const string RewardTypeProperty = "RewardType";

        /// <summary>
        /// Describes  the reward value property
        /// </summary>
        private const string RewardValueProperty = "RewardValue";

        /// <summary>
        /// Describes the level type property
        /// </summary>
        private const string LevelTypeProperty = "LevelType";

        /// <summary>
        /// Describes the unlkock identifier property
        /// </summary>
        private const string ProgressIdentifierProperty = "UnlockIdentifier";

        /// <summary>
        /// Describes the location identifier property
        /// </summary>
        private const string LocationIdentifierProperty = "LocationIdentifier";

        /// <summary>
        /// Describes the BaseEnemyLevelProperty
        /// </summary>
        private const string BaseEnemyLevelProperty = "BaseEnemyLevel";

        /// <summary>
        /// Describes the GameModeProperty
        /// </summary>
        private const string GameModeProperty = "GameMode";

        /// <summary>
        /// Describes the reward list property
        /// </summary>
        private const string RewardListProperty = "RewardList";

        /// <summary>
        /// Describes the tile paper property
        /// </summary>
        private const string TilePaperProperty = "TilePaper";

        /// <summary>
        /// Describes the initial dialog name property
        /// </summary>
        private const string InitialDialogNameProperty = "InitialDialogName";

        /// <summary>
        /// Describes the end dialog name property
        /// </summary>
        private const string EndDialogNameProperty = "EndDialogName";

        #endregion

        #region members

        /// <summary>
        /// Describes the level id
        /// </summary>
        public int LevelId;

        /// <summary>
        /// Describes the chapter id
        /// </summary>
        public int ChapterId;

        /// <summary>
        /// Describes the campaign id
        /// </summary>
        public int CampaignId;

        /// <summary>
        /// Describes the name
        /// </summary>
        public string Name;

        /// <summary>
        /// Describes the level file name
        /// </summary>
        private string levelFileName;

        /// <summary>
        /// Gets or sets the level file name
        /// </summary>
        public string LevelFileName
        {
            get
            {
                // An empty file name means the level is not a custom level and takes its file from
                // MetaLevel when one is set. The check calls Equals on the field, so the field
                // must never be null. The constructor and loading keep it non-null with an empty
                // string.
                if (levelFileName.Equals("") && MetaLevel != null)
                {
                    return MetaLevel.FileName;
                }

                return levelFileName;
            }

            set { levelFileName = value; }
        }

        /// <summary>
        /// Gets a value indicating whether this is a custom level
        /// </summary>
        public bool IsCustomLevel
        {
            // This reads the backing field rather than the property, so a file name that only
            // comes from MetaLevel does not count as custom.
            get { return !(levelFileName.Equals("")); }
        }

        /// <summary>
        /// Describes if a dialog should be shown before the level start
        /// </summary>
        public string InitialDialogName;

        /// <summary>
        /// Describes if a dialog should be shown after the level finished
        /// </summary>
        public string EndDialogName;

        /// <summary>
        /// Describes the story title
        /// </summary>
        public string StoryTitleId;

        /// <summary>
        /// Describes if the title should be shown for this level in the journal
        /// </summary>
        public bool HideTitleInJournal;

        /// <summary>
        /// Describes the store text id
        /// </summary>
        public string StoryTextId;
        
        /// <summary>
        /// Describes the tile paper id
        /// </summary>
        public int TilePaperId;

        /// <summary>
        /// Describes the tile path identifier
        /// </summary>
        public string TilePathIdentifier;

        /// <summary>
        /// Describes the game mode type
        /// </summary>
        private GameModeMap GameModeCode
        {
            get
            {
                // This is an unchecked cast of the public int, so a GameMode value outside 1
                // through 5 still passes through here.
                return (GameModeMap) GameMode;
            }

            set
            {
                GameMode = (int) value;
            }
        }

        /// <summary>
        /// Gets the name of the game mode icon
        /// </summary>
        public string GameModeIconName
        {
            get
            {
                // The enum name, such as "Arena", is used as the progress data key that looks up
                // the icon.
                var data = ProgressManager.Instance.GetProgressData(GameModeCode.ToString());

                if (data != null)
                {
                    return data.IconName;
                }

                // When no progress data exists, this falls back to a name built from the mode
                // number, for example GameMode 3 gives "Gamemode03". That keeps the two-digit form
                // only for values 1 through 9.
                return "Gamemode0" + GameMode;
            }
        }
        
        /// <summary>
        /// Describes a list of rewards 
        /// </summary>
        public IList<CampaignLevelReward> LevelReward;

        /// <summary>
        /// Describes the level state
        /// </summary>
        public CampaignLevelState State;

        /// <summary>
        /// Describes the level type
        /// </summary>
        public CampaignLevelType Type;

        /// <summary>
        /// Describes the unlock progress data identifier
        /// </summary>
        public string UnlockProgressDataIdentifier;

        /// <summary>
        /// Describes the location identifier
        /// </summary>
        public string LocationProgressDataIdentifier;

        /// <summary>
        /// Describes the base enemy level
        /// </summary>
        public int BaseEnemyLevel;

        /// <summary>
        /// Describes the game mode
        /// </summary>
        public int GameMode;

        /// <summary>
        /// Describes the meta info
        /// </summary>
        private CampaignLevelMetaInfo metaInfo;

        /// <summary>
        /// Holds the meta level code
        /// </summary>
        public MetaLevel MetaLevel;
        #endregion

        #region properties
        
        /// <summary>
        /// Gets the campaign level mt info
        /// </summary>
        public CampaignLevelMetaInfo MetaInfo
        {
            get
            {
                // The meta info is one shared instance that is refreshed from the current ids on
                // every read. Changes to LevelId, ChapterId or CampaignId show up in comparisons
                // without a separate sync step. Every caller also gets back the same object.
                metaInfo.LevelId = LevelId;
                metaInfo.ChapterId = ChapterId;
                metaInfo.CampaignId = CampaignId;
                return metaInfo;
            }
        }

        /// <summary>
        /// Gets or sets the campaign tile color
        /// </summary>
        public Color CampaignTileColor { get; set; }

        #endregion

        #region constructor

        /// <summary>
        /// Creates a campaign level
        /// </summary>
        public CampaignLevel()
        {
            metaInfo = new CampaignLevelMetaInfo();
            UnlockProgressDataIdentifier = "";
            LocationProgressDataIdentifier = "";
            TilePathIdentifier = "";

            Name = "";
            LevelFileName = "";
            StoryTitleId = "";
            StoryTextId = "";
            InitialDialogName = "";
            EndDialogName = "";
        }

        #endregion
        
        #region methods
        /// <summary>
        /// Compares this campaign level with given meta info
        /// </summary>
        /// <param name="otherMetaInfo">the meta information to compare with</param>
        /// <returns>a value describing the order in which this campaign level and the given meta info are ordered</returns>
        public int Compare(CampaignLevelMetaInfo otherMetaInfo)
        {
            return MetaInfo.Compare(otherMetaInfo);
        }

        /// <summary>
        /// Compares this campaign level with the other campaign level
        /// </summary>
        /// <param name="otherCampaignLevel">the other campaign levelto compare with</param>
        /// <returns>a value describing the order in which the campaign levels are ordered</returns>
        public int Compare(CampaignLevel otherCampaignLevel)
        {
            return MetaInfo.Compare(otherCampaignLevel.MetaInfo);
        }

        /// <summary>
        /// Checks whether this level is the successor of the other meta info
        /// </summary>
        /// <param name="otherMetaInfo">other info</param>
        /// <returns>a value describing whether this level is the successor</returns>
        public bool IsSuccessorTo(CampaignLevelMetaInfo otherMetaInfo)
        {
            // Every field of the other meta info is compared on its own, so this is not an order
            // check on the whole position. The campaign and chapter may be equal or lower, but the
            // level id must be strictly lower. Level 5 of chapter 2 succeeds level 3 of chapter 1,
            // yet level 1 of chapter 2 does not succeed level 3 of chapter 1.
            return (otherMetaInfo.CampaignId <= CampaignId && otherMetaInfo.ChapterId <= ChapterId &&
                    otherMetaInfo.LevelId < LevelId);
        }

        /// <summary>
        /// Rewards the player
        /// </summary>
        public void RewardPlayer()
        {
            var player = Program.RootScene.Player;
            var data = Program.RootScene.AccountData;
            // Rewards are paid only when this level is exactly the player's last solved campaign
            // level. Calling this for any other level, or for an earlier one once the player has
            // moved on, grants nothing. Callers therefore have to update LastSolvedCampaignLevel
            // before calling this.
            if (player.LastSolvedCampaignLevel.Compare(this.MetaInfo) != 0)
            {
                return;
            }

            // If LevelReward is null, this loop throws. The constructor never sets it, so it is
            // assigned only by LoadFromXml or by a caller.
            foreach (var reward in LevelReward)
            {
                switch (reward.RewardType)
                {
                    case CampaignLevelRewardType.Gold:
                        // The gold is added as plain long values and then wrapped back into a
                        // SecureLong. The amount is read from the reward as a SecureLong.
                        data.Gold = (SecureLong)((long)data.Gold + (long)reward.GetReward<SecureLong>());
                        break;
                    case CampaignLevelRewardType.Item:
                        player.Inventory.AddItem(reward.GetReward<Item>());
                        break;
                    case CampaignLevelRewardType.Potion:
                        // For potion rewards, the reward value is read as an int, not as a
                        // SecureLong.
                        player.Potions += reward.GetReward<int>();
                        break;
                    case CampaignLevelRewardType.Souls:
                        player.Souls = (SecureLong)((long)player.Souls + (long)reward.GetReward<SecureLong>());
                        break;
                    case CampaignLevelRewardType.Xp:
                        player.TakeExperience(reward.GetReward<SecureLong>().GetValue());
                        break;
                    case CampaignLevelRewardType.Skin:
                        // Only the skin's runtime type is stored, so the owned skin set keeps no
                        // state from the reward instance.
                        data.OwnedSkinSet.Add(reward.GetReward<BaseSkin>().GetType());
                        break;
                    case CampaignLevelRewardType.MysteryChest:
                        // The free chest count is set to 1 rather than increased, so chests that
                        // have not been claimed yet do not stack.
                        player.FreeChestCount = 1;
                        break;
                    case CampaignLevelRewardType.Pet:
                        // Pet rewards are also read as BaseSkin, and only their type is added to
                        // the owned pet set.
                        data.OwnedPetSet.Add(reward.GetReward<BaseSkin>().GetType());
                        break;
                }
            }
        }

        #endregion

        #region IXmlSavable implementation

        /// <summary>
        /// Saves all children
        /// </summary>
        /// <param name="parentNode">The new parent node</param>
        /// <param name="info">The save info</param>
        public virtual XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
        {
            // info.SaveToXml creates the node for this level. All the attributes and the reward
            // list are then added under that node.
            var node = info.SaveToXml(parentNode, CampaignLevelProperty, this);
            node.AddAttribute(CampaignProperty, CampaignId.ToString(CultureInfo.InvariantCulture.NumberFormat));
            node.AddAttribute(ChapterProperty, ChapterId.ToString(CultureInfo.InvariantCulture.NumberFormat));
            node.AddAttribute(LevelProperty, LevelId.ToString(CultureInfo.InvariantCulture.NumberFormat));
            node.AddAttribute(NameProperty, Name);
            // This writes the backing field, so a name that only comes from MetaLevel is not saved
            // into the XML, and IsCustomLevel keeps its value after reloading.
            node.AddAttribute(LevelFileNameProperty, levelFileName);
            node.AddAttribute(StoryTitleIdProperty, StoryTitleId);
            node.AddAttribute(HideTitleProperty, HideTitleInJournal.ToString());
            node.AddAttribute(StoryTextIdProperty, StoryTextId);
            node.AddAttribute(ProgressIdentifierProperty, UnlockProgressDataIdentifier);
            node.AddAttribute(LevelTypeProperty, Type.ToString());
            node.AddAttribute(LocationIdentifierProperty, LocationProgressDataIdentifier);
            node.AddAttribute(BaseEnemyLevelProperty, BaseEnemyLevel.ToString(CultureInfo.InvariantCulture.NumberFormat));
            // The game mode is saved by its enum name and parsed back by name in LoadFromXml.
            // Renaming a GameModeMap member breaks existing XML, while renumbering one does not. A
            // GameMode value with no named member is written as its number, and Enum.Parse also
            // accepts that number when loading.
            node.AddAttribute(GameModeProperty, GameModeCode.ToString());
            node.AddAttribute(InitialDialogNameProperty, InitialDialogName);
            node.AddAttribute(EndDialogNameProperty, EndDialogName);
            node.AddAttribute(TilePaperProperty, TilePaperId.ToString(CultureInfo.InvariantCulture.NumberFormat));
            info.ListToXml(node, RewardListProperty, LevelReward);
            return node;
        }

        /// <summary>
        /// Loads all children
        /// </summary>
        /// <param name="node">the xml node </param>
        /// <param name="info">the loading info</param>
        public virtual void LoadFromXml(XmlNode node, XmlInfo info)
        {
            // The numeric attributes are parsed with the invariant culture to match how they are
            // saved. A missing or non-numeric attribute makes int.Parse throw.
            CampaignId = int.Parse(node.GetAttribute(CampaignProperty, false), CultureInfo.InvariantCulture.NumberFormat);
            ChapterId = int.Parse(node.GetAttribute(ChapterProperty, false), CultureInfo.InvariantCulture.NumberFormat);
            LevelId = int.Parse(node.GetAttribute(LevelProperty, false), CultureInfo.InvariantCulture.NumberFormat);
            Name = node.GetAttribute(NameProperty, false);
            LevelFileName = node.GetAttribute(LevelFileNameProperty, false);
            StoryTitleId = node.GetAttribute(StoryTitleIdProperty, false);
            // The HideTitleInJournal attribute is read only for data whose version passes
            // CheckVersion(119). Older data keeps the default value of false.
            if (info.CheckVersion(119))
            {
                HideTitleInJournal = bool.Parse(node.GetAttribute(HideTitleProperty, false));
            }

            StoryTextId = node.GetAttribute(StoryTextIdProperty, false);
            // The level type is parsed by enum name, so renaming a CampaignLevelType member breaks
            // data that was already saved.
            Type =
                (CampaignLevelType)
                System.Enum.Parse(typeof (CampaignLevelType), node.GetAttribute(LevelTypeProperty, false));
            LocationProgressDataIdentifier = node.GetAttribute(LocationIdentifierProperty, false);
            BaseEnemyLevel = int.Parse(node.GetAttribute(BaseEnemyLevelProperty, false),
                                       CultureInfo.InvariantCulture.NumberFormat);
            GameModeCode =
                (GameModeMap) System.Enum.Parse(typeof (GameModeMap), node.GetAttribute(GameModeProperty, false));

            InitialDialogName = node.GetAttribute(InitialDialogNameProperty, false);
            EndDialogName = node.GetAttribute(EndDialogNameProperty, false);
            TilePaperId = int.Parse(node.GetAttribute(TilePaperProperty, false),
                                        CultureInfo.InvariantCulture.NumberFormat);
            UnlockProgressDataIdentifier = node.GetAttribute(ProgressIdentifierProperty, false);
            // This replaces any rewards that were set before loading. It does not merge with them.
            LevelReward = info.ListFromXml<CampaignLevelReward>(node, RewardListProperty);
        }

        #endregion

        #region IIdentifiable implementation

        /// <summary>
        /// Sets the identifier of this campaign level
        /// </summary>
        /// <param name="id">id</param>
        public void SetIdentifier(int id)
        { }

        /// <summary>
        /// Gets the of this campaign level
        /// </summary>
        /// <param name="needed">flag describing whether a new unique identifier should be created if the identifier isn't set</param>
        /// <returns>the identifier</returns>
        public int GetIdentifier(bool needed)
        {
            // This always returns -1, whatever the value of needed.
            return -1;
        }

        /// <summary>
        /// Gets the tracking category
        /// </summary>
        /// <returns>The tracking category</returns>
        public TrackingMainCategory GetTrackingCategory()
        {
            // Every campaign level reports Campaign1, whatever its CampaignId is.
            return TrackingMainCategory.Campaign1;
        }

        #endregion
    }
}
