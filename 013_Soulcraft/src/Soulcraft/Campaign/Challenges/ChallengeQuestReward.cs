/*
 * Holds one challenge quest reward as a type tag plus an untyped value, and writes it to and reads
 * it from XML. The tag decides the value's runtime type. Item and EpicItem carry an Item, the five
 * essence types carry a SecureLong, and Undefined carries nothing meaningful. Save and load switch
 * on the same tag, so a new reward type has to be added to both switches.
 */
namespace Soulcraft.Campaign.Challenges
{
    using System;
    using Delta;
    using Delta.Utilities.Xml;
    using Soulcraft.Equipment;
    using Soulcraft.Entities.Units;

    using Delta.Utilities.Datatypes.AntiHack;
    using System.Globalization;


    /// <summary>
    /// Class defining rewards for challenge quests
    /// </summary>
    public class ChallengeQuestReward : IXmlSavable
    {
        /// <summary>
        /// Reward keyword
        /// </summary>
        private const string RewardKeyword = "ChallengeQuestReward";
        /// <summary>
        /// Reward type keyword
        /// </summary>
        private const string RewardTypeKeyword = "RewardType";
        /// <summary>
        /// Reward value keyword
        /// </summary>
        private const string RewardValueKeyword = "RewardValue";

        /// <summary>
        /// Gets the type of the reward.
        /// </summary>
        /// <value>The type of the reward.</value>
        public ChallengeRewardType RewardType { get; private set; }

        /// <summary>
        /// Gets the value of the reward.
        /// </summary>
        /// <value>The value of the reward.</value>
        public object RewardValue { get; private set; }

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public ChallengeQuestReward()
        {
            RewardType = ChallengeRewardType.Undefined;
            // The default value is a boxed int 0, which can only be read back through
            // GetReward<int>.
            RewardValue = 0;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="rewardType">reward type</param>
        /// <param name="rewardValue">reward value</param>
        public ChallengeQuestReward(ChallengeRewardType rewardType, object rewardValue)
        {
            RewardType = rewardType;
            RewardValue = rewardValue;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Gets the reward.
        /// </summary>
        /// <returns>The reward.</returns>
        public RewardValueType GetReward<RewardValueType>()
        {
            // This is a plain runtime cast with no user-defined conversions, so GetReward<long> on
            // an essence reward throws InvalidCastException, even though SecureLong converts to
            // long elsewhere.
            return (RewardValueType)RewardValue;
        }

        #endregion

        #region IXmlSavable

        /// <summary>
        /// <see cref="Delta.Utilities.Xml.IXmlSavable.SetIdentifier"/>
        /// </summary>
        public void SetIdentifier(int identifier)
        {
        }

        /// <summary>
        /// <see cref="Delta.Utilities.Xml.IXmlSavable.GetIdentifier"/>
        /// </summary>
        public int GetIdentifier(bool tellIfIdentifierNeeded)
        {
            // No identifier is tracked, and -1 is returned every time.
            return -1;
        }

        /// <summary>
        /// <see cref="Delta.Utilities.Xml.IXmlSavable.SaveToXml"/>
        /// </summary>
        public XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
        {
            XmlNode node = info.SaveToXml<ChallengeQuestReward>(parentNode, RewardKeyword, this);
            // The tag is stored by enum name, which LoadFromXml turns back into the enum with
            // Enum.Parse.
            node.AddAttribute(RewardTypeKeyword, RewardType.ToString());
            // The value child is added for every type, although only items write into it; essence
            // amounts go on the main node as an attribute.
            XmlNode valueNode = node.AddChild(RewardValueKeyword);
            switch (RewardType)
            {
                // Items serialize themselves under the value child, and LoadFromXml looks there
                // for a child named Item, so the two must agree.
                case ChallengeRewardType.Item:
                case ChallengeRewardType.EpicItem:
                    ((Item)RewardValue).SaveToXml(valueNode, info);
                    break;
                case ChallengeRewardType.EssenceAir:
                case ChallengeRewardType.EssenceEarth:
                case ChallengeRewardType.EssenceFire:
                case ChallengeRewardType.EssenceLight:
                case ChallengeRewardType.EssenceWater:
                    // The secured amount is stored as a plain long with invariant formatting and
                    // is wrapped in a new SecureLong on load.
                    long value = ((SecureLong)RewardValue).GetValue();
                    node.AddAttribute(RewardValueKeyword, value.ToString(CultureInfo.InvariantCulture.NumberFormat));
                    break;
                // Undefined leaves only the type attribute and the empty value child.
                case ChallengeRewardType.Undefined:
                default:
                    break;
            }
            return node;
        }

        /// <summary>
        /// <see cref="Delta.Utilities.Xml.IXmlSavable.LoadFromXml"/>
        /// </summary>
        public void LoadFromXml(XmlNode node, XmlInfo info)
        {
            // An unknown or misspelt type name makes Enum.Parse throw, so nothing after it runs.
            RewardType = (ChallengeRewardType)Enum.Parse(typeof(ChallengeRewardType), node.GetAttribute(RewardTypeKeyword, false));
            XmlNode valueNode = node.GetChild(RewardValueKeyword, false);
            switch (RewardType)
            {
                case ChallengeRewardType.Item:
                case ChallengeRewardType.EpicItem:
                    XmlNode itemNode = valueNode.GetChild("Item", false);
                    RewardValue = info.LoadFromXml<Item>(itemNode);
                    break;
                case ChallengeRewardType.EssenceAir:
                case ChallengeRewardType.EssenceEarth:
                case ChallengeRewardType.EssenceFire:
                case ChallengeRewardType.EssenceLight:
                case ChallengeRewardType.EssenceWater:
                    // This is read from the main node, not the value child, matching where
                    // SaveToXml put it.
                    long value = long.Parse(node.GetAttribute(RewardValueKeyword, false), CultureInfo.InvariantCulture.NumberFormat);
                    RewardValue = new SecureLong(value);
                    break;
                // For Undefined, RewardValue keeps whatever it held before loading, e.g. the
                // default boxed 0.
                case ChallengeRewardType.Undefined:
                default:
                    break;
            }
        }
        #endregion
    }
}
