namespace Soulcraft.Campaign.Bet
{
using System;
using System.Globalization;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Datatypes.AntiHack;
using Delta.Utilities.Xml;
using Soulcraft.Equipment;

/// <summary>
/// One Reward for a bet quest.
/// </summary>
public class BetQuestReward : IXmlSavable
{
    /// <summary>
    /// Node keyword.
    /// </summary>
    public const string RewardKeyword = "BetQuestReward";

    /// <summary>
    /// Node keyword for the reward type.
    /// </summary>
    private const string RewardTypeKeyword = "RewardType";

    /// <summary>
    /// Node keyword for the reward value.
    /// </summary>
    private const string RewardValueKeyword = "RewardValue";

    /// <summary>
    /// Gets type of the reward.
    /// </summary>
    public BetQuestRewardType RewardType { get; private set; }

    /// <summary>
    /// Gets value of the reward.
    /// </summary>
    public object RewardValue { get; private set; }

    /// <summary>
    /// New reward.
    /// </summary>
    public BetQuestReward()
    {
        // Undefined with a null value is the state before LoadFromXml fills the reward in.
        this.RewardType = BetQuestRewardType.Undefined;
        this.RewardValue = null;
    }

    /// <summary>
    /// New reward.
    /// </summary>
    /// <param name="rewardType">Type of the reward.</param>
    /// <param name="rewardValue">Value of the reward.</param>
    public BetQuestReward(BetQuestRewardType rewardType, object rewardValue)
    {
        this.RewardType = rewardType;
        this.RewardValue = rewardValue;
    }

    /// <summary>
    /// Gets the reward as item.
    /// </summary>
    /// <typeparam name="RewardValueType">Type of the reward.</typeparam>
    /// <returns>Reward.</returns>
    public RewardValueType GetReward<RewardValueType>()
    {
        // The cast is unchecked, so asking for a type that does not match the stored value throws
        // InvalidCastException; essence rewards hold a SecureLong and item rewards an Item.
        return (RewardValueType)this.RewardValue;
    }

    #region  Xml Handling

    /// <summary>
    /// Set the identifier.
    /// </summary>
    /// <param name="identifier">Identifier.</param>
    public void SetIdentifier(int identifier)
    {
    }

    /// <summary>
    /// Get the identifier.
    /// </summary>
    /// <param name="tellIfIdentifierNeeded">True if to complain if iddentifier is needed.</param>
    /// <returns>Identifier.</returns>
    public int GetIdentifier(bool tellIfIdentifierNeeded)
    {
        // Rewards carry no identifier of their own, so -1 is always returned and SetIdentifier
        // stores nothing.
        return -1;
    }

    /// <summary>
    /// Saves the data to xml.
    /// </summary>
    /// <param name="parentNode">Node to add the custom node.</param>
    /// <param name="info">Info.</param>
    /// <returns>Created xml node.</returns>
    public XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
    {
        XmlNode node = info.SaveToXml<BetQuestReward>(parentNode, BetQuestReward.RewardKeyword, this);
        node.AddAttribute(BetQuestReward.RewardTypeKeyword, this.RewardType.ToString());
        // The value child node is always written, even for essence rewards whose amount goes into
        // an attribute.
        XmlNode valueNode = node.AddChild(BetQuestReward.RewardValueKeyword);

        switch (this.RewardType)
        {
            case BetQuestRewardType.Item:
            case BetQuestRewardType.EpicItem:
                ((Item)this.RewardValue).SaveToXml(valueNode, info);
                break;
            case BetQuestRewardType.EssenceAir:
            case BetQuestRewardType.EssenceEarth:
            case BetQuestRewardType.EssenceFire:
            case BetQuestRewardType.EssenceLight:
            case BetQuestRewardType.EssenceWater:
                long essence = ((SecureLong)this.RewardValue).GetValue();
                // Invariant culture keeps the number readable on devices with other locale
                // settings; LoadFromXml parses it the same way.
                node.AddAttribute(BetQuestReward.RewardValueKeyword, essence.ToString(CultureInfo.InvariantCulture.NumberFormat));
                break;
        }

        return node;
    }

    /// <summary>
    /// Load the data instance from the given Xml node.
    /// </summary>
    /// <param name="node">Node.</param>
    /// <param name="info">Save info.</param>
    public void LoadFromXml(XmlNode node, XmlInfo info)
    {
        // Enum.Parse throws on a missing or unknown type name, so a renamed enum member breaks old
        // saves.
        this.RewardType = (BetQuestRewardType)Enum.Parse(typeof(BetQuestRewardType), node.GetAttribute(BetQuestReward.RewardTypeKeyword, false));
        XmlNode valueNode = node.GetChild(BetQuestReward.RewardValueKeyword, false);

        // Types not listed here, including Undefined, leave RewardValue unchanged, so it stays
        // null on a fresh instance.
        switch (this.RewardType)
        {
            case BetQuestRewardType.Item:
            case BetQuestRewardType.EpicItem:
                XmlNode itemNode = valueNode.GetChild("Item", false);
                this.RewardValue = info.LoadFromXml<Item>(itemNode);
                break;
            case BetQuestRewardType.EssenceAir:
            case BetQuestRewardType.EssenceEarth:
            case BetQuestRewardType.EssenceFire:
            case BetQuestRewardType.EssenceLight:
            case BetQuestRewardType.EssenceWater:
                // The amount is read from an attribute on the reward node itself, not from the
                // value child.
                long essence = long.Parse(node.GetAttribute(BetQuestReward.RewardValueKeyword, false), CultureInfo.InvariantCulture.NumberFormat);
                this.RewardValue = new SecureLong(essence);
                break;
        }
    }

    #endregion Xml Handling
}
}
