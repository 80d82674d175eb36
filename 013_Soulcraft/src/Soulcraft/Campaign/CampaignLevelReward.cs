/*
 * Stores one campaign level reward as a type tag plus an untyped value, and writes it to and reads
 * it from XML. SaveToXml writes the type name as an attribute, then places the value by type: a
 * numeric attribute on the same node for counts, or a serialized element inside a RewardValue
 * child for items, skins and pets. LoadFromXml reads the type first and then uses the same
 * placement, so the two switches must stay in step. Save wraps the output in a file root node, and
 * the nested Test methods save rewards to files and load them back.
 */
using System;
using Delta.Utilities.Xml;
using Delta.Utilities.Helpers;
using Soulcraft.Progress;
using System.Xml;
using Soulcraft.Entities.Units;
using Soulcraft.Equipment;
using Soulcraft.Engine;
using System.Globalization;
using Soulcraft.Entities.Units.Skins;
using Delta.Utilities.Datatypes.AntiHack;
using XmlNode = Delta.Utilities.Xml.XmlNode;

namespace Soulcraft.Campaign
{
    public class CampaignLevelReward : IXmlSavable
    {

        /// <summary>
        /// Decides which runtime type RewardValue must hold: SecureLong for Souls, Xp and Gold; int
        /// for Potion, MysteryChest and the five essences; Item for Item; BaseSkin for Skin and
        /// Pet.
        /// </summary>
        public CampaignLevelRewardType RewardType;
        /// <summary>
        /// Held boxed, so each cast that reads it must name the exact stored type; an int cannot be
        /// read back as long.
        /// </summary>
        public object RewardValue;

        public class Test
        {
            
            /// <summary>
            /// Saves a 100 gold reward, loads the CampaignReward node back from under the file's
            /// root node into the same instance, and logs the result.
            /// </summary>
            public static void CreateAndStoreGoldRewardTest()
            {
                CampaignLevelReward levelRew = new CampaignLevelReward();
                levelRew.RewardType = CampaignLevelRewardType.Gold;
                levelRew.RewardValue = new SecureLong(100);
                levelRew.Save("goldRewardtest.xml");
                XmlNode node = XmlNode.LoadFile("goldRewardtest.xml",false);
                // Built with the same arguments that Save uses for its own XmlInfo.
                XmlInfo info = new XmlInfo(node, 162, LoadSaveMode.InstanceMode); 
                XmlNode xmlLevelRewardNode = node.GetChild(CampaignLevelRewardProperty);
                levelRew.LoadFromXml(xmlLevelRewardNode, info);
                Log.Info("Gold reward is : " + levelRew.GetReward<SecureLong>().ToString());
            }

            public static void CreateAndStoreItemRewardTest()
            {
                // The progress data is loaded before the item reward is created.
                ProgressManager.Instance.Load(true);
                CampaignLevelReward levelRew = new CampaignLevelReward();
                levelRew.RewardType = CampaignLevelRewardType.Item;
                levelRew.RewardValue = ItemHelper.CreateItem(25, 25, true);
                levelRew.Save("itemRewardtest.xml");
                XmlNode node = XmlNode.LoadFile("itemRewardtest.xml", false);
                XmlInfo info = new XmlInfo(node, 162, LoadSaveMode.InstanceMode);
                XmlNode xmlLevelRewardNode = node.GetChild(CampaignLevelRewardProperty);
                levelRew.LoadFromXml(xmlLevelRewardNode, info);
                Item item = levelRew.GetReward<Item>();
                Log.Info("Reward item is " + item.ToString());
            }
        }

        private const string CampaignLevelRewardFileKeyword = "CampaignRewardFile";
        private const string CampaignLevelRewardProperty = "CampaignReward";
        private const string RewardTypeProperty = "RewardType";
        private const string RewardValueProperty = "RewardValue";
        private const string SoulAttributeProperty = "Soul";
        private const string XpAttributeProperty = "Xp";
        private const string MysteryChestProperty = "MysteryChest";
        
        /// <summary>
        /// Performs a plain cast with no conversion. A wrong type argument throws
        /// InvalidCastException, and a null value read as a value type throws
        /// NullReferenceException.
        /// </summary>
        public RewardValueType GetReward<RewardValueType>()
        {        
            return (RewardValueType)RewardValue;
        }
      
        public virtual XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
        {
            // Creates the CampaignReward node under parentNode; the type attribute and the
            // RewardValue child are added to this new node.
            XmlNode node = info.SaveToXml<CampaignLevelReward>(parentNode, CampaignLevelRewardProperty, this);
            node.AddAttribute(RewardTypeProperty, RewardType.ToString());
            // The child is always added, even for types whose value goes into an attribute.
            XmlNode rewardNode = node.AddChild(RewardValueProperty);
            
            switch (RewardType)
            {
                case CampaignLevelRewardType.Item:
                    {
                        Item item = (Item)RewardValue;
                        item.SaveToXml(rewardNode, info);
                        break;
                    }
                case CampaignLevelRewardType.Souls:
                case CampaignLevelRewardType.Xp:
                case CampaignLevelRewardType.Gold:
                    {
                        // Writes the plain long with invariant formatting, so 100 is stored as
                        // "100" on every locale.
                        long reward = ((SecureLong)RewardValue).GetValue();
                        node.AddAttribute(RewardValueProperty, reward.ToString(CultureInfo.InvariantCulture.NumberFormat));
                        break;
                    }
                case CampaignLevelRewardType.Potion:
                case CampaignLevelRewardType.MysteryChest:
                case CampaignLevelRewardType.EssenceLight:
                case CampaignLevelRewardType.EssenceFire:
                case CampaignLevelRewardType.EssenceEarth:
                case CampaignLevelRewardType.EssenceWater:
                case CampaignLevelRewardType.EssenceAir:
                    // Unboxes as int, so these types must have been given an int and not a long or
                    // SecureLong.
                    node.AddAttribute(RewardValueProperty, ((int)RewardValue).ToString(CultureInfo.InvariantCulture.NumberFormat));
                    break;
                case CampaignLevelRewardType.Skin:
                    {
                        BaseSkin skin = (BaseSkin)RewardValue;
                        skin.SaveToXml(rewardNode, info);
                        break;
                    }
                // Pets are stored as BaseSkin in the same way as skins, so both load through the
                // single BaseSkin branch.
                case CampaignLevelRewardType.Pet:
                    {
                        BaseSkin pet = (BaseSkin)RewardValue;
                        pet.SaveToXml(rewardNode, info);
                        break;
                    }

            }
            return node;
        }
      
        public virtual void LoadFromXml(XmlNode node, XmlInfo info)
        {
            // Parses the enum name written by ToString in SaveToXml. Names are matched
            // case-sensitively, and an unknown name throws ArgumentException.
            RewardType = (CampaignLevelRewardType)Enum.Parse(typeof(CampaignLevelRewardType),
                                               node.GetAttribute(RewardTypeProperty, false));

            XmlNode rewardNode = node.GetChild(RewardValueProperty, false);
            switch (RewardType)
            {
                case CampaignLevelRewardType.Item:
                    {
                        // Looks for the element named Item inside the RewardValue child.
                        XmlNode childNode = rewardNode.GetChild("Item", false);
                        RewardValue = info.LoadFromXml<Item>(childNode);
                        break;
                    }
                case CampaignLevelRewardType.Souls:
                case CampaignLevelRewardType.Xp:
                case CampaignLevelRewardType.Gold:
                    {
                     // Reads the attribute on the reward node itself, not from the child, and
                     // wraps the value back in SecureLong so GetReward<SecureLong> works after
                     // loading.
                     long reward = long.Parse(node.GetAttribute(RewardValueProperty, false), CultureInfo.InvariantCulture.NumberFormat);
                     RewardValue = new SecureLong(reward);
                     break;
                    }
                case CampaignLevelRewardType.Potion:
                case CampaignLevelRewardType.MysteryChest:
                case CampaignLevelRewardType.EssenceLight:
                case CampaignLevelRewardType.EssenceFire:
                case CampaignLevelRewardType.EssenceEarth:
                case CampaignLevelRewardType.EssenceWater:
                case CampaignLevelRewardType.EssenceAir:
                    // Stored boxed as int, matching the cast used when saving.
                    RewardValue = int.Parse(node.GetAttribute(RewardValueProperty, false), CultureInfo.InvariantCulture.NumberFormat);
                    break;
                case CampaignLevelRewardType.Skin:
                case CampaignLevelRewardType.Pet:
                    {
                        // Skin and pet data are both read from an element named BaseSkin.
                        XmlNode childNode = rewardNode.GetChild("BaseSkin", false);

                        RewardValue = info.LoadFromXml<BaseSkin>(childNode);
                        break;
                    }
                // RewardValue is left unchanged for Booster.
                case CampaignLevelRewardType.Booster:
                    break;
            }
        }

        /// <summary>
        /// Ignores the id. It is part of IXmlSavable.
        /// </summary>
        public void SetIdentifier(int id)
        {
        }
        /// <summary>
        /// Always returns -1, whatever needed is.
        /// </summary>
        public int GetIdentifier(bool needed)
        {
            return -1;
        }
        public void Save(string filename)
        {
            // The root node carries the file keyword, and the reward node is created as its child.
            XmlNode fileNode = new XmlNode(CampaignLevelRewardFileKeyword, true);
            XmlInfo xmlInfo = new XmlInfo(fileNode, 162, LoadSaveMode.InstanceMode);
            SaveToXml(fileNode, xmlInfo);
            // Called after SaveToXml has filled the tree and before the file is written.
            xmlInfo.LoadSaveFinished();
            fileNode.Save(filename, false, true);
        }
    }
}
