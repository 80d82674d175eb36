/*
 * Holds a level's position as campaign, chapter and level ids, orders two positions, and writes
 * them to XML attributes or reads them back. Compare checks the campaign id first, then the
 * chapter, then the level. Saving and loading use the same three attribute keywords and the
 * invariant number format, so the stored values read back the same on any culture.
 */
using System.Globalization;
using Delta.Utilities.Xml;

namespace Soulcraft.Campaign
{
    /// <summary>
    /// Meta information for a level within a certain campaign
    /// </summary>
    public class CampaignLevelMetaInfo : IXmlSavable
    {
        public int LevelId;
        public int ChapterId;
        public int CampaignId;

        public CampaignLevelMetaInfo()
        {
            LevelId = 0;
            ChapterId = 0;
            CampaignId = 0;
        }

        /// <summary>
        /// Returns 0 only when all three ids match. Otherwise the first differing id, in the order
        /// campaign, chapter, level, decides between -1 and 1. For example, campaign 1 chapter 2
        /// against campaign 1 chapter 3 gives -1 whatever the level ids are.
        /// </summary>
        public int Compare(CampaignLevelMetaInfo otherMetaInfo)
        {
            if( LevelId == otherMetaInfo.LevelId &&
                ChapterId == otherMetaInfo.ChapterId &&
                CampaignId == otherMetaInfo.CampaignId )
                return 0;

            if( CampaignId == otherMetaInfo.CampaignId )
            {
                if( ChapterId == otherMetaInfo.ChapterId )
                {
                    if( LevelId <= otherMetaInfo.LevelId )
                        return -1;
                    else
                        return 1;
                }

                if( ChapterId <= otherMetaInfo.ChapterId )
                    return -1;
                else
                    return 1;
            }

            if( CampaignId <= otherMetaInfo.CampaignId )
                return -1;
            else
                return 1;
        }

        public void SetIdentifier(int identifier)
        { }

        public int GetIdentifier(bool tellIfIdentifierNeeded)
        {
            return -1;
        }
        public const string CampaignLevelMetaInfoKeyword = "CampaignLevelMetaInfo";
        private const string LevelIdKeyword = "LevelId";
        private const string ChapterIdKeyword = "ChapterId";
        private const string CampaignIdKeyword = "CampaignId";

        public XmlNode SaveToXml(
            XmlNode parentNode,
            XmlInfo info
            )
        {
            // The node returned here gets the three ids as attributes, which LoadFromXml reads
            // back by the same keywords.
            XmlNode xmlNode = info.SaveToXml<CampaignLevelMetaInfo>(parentNode, CampaignLevelMetaInfoKeyword, this);
            xmlNode.AddAttribute(LevelIdKeyword, LevelId.ToString(NumberFormatInfo.InvariantInfo));
            xmlNode.AddAttribute(ChapterIdKeyword, ChapterId.ToString(NumberFormatInfo.InvariantInfo));
            xmlNode.AddAttribute(CampaignIdKeyword, CampaignId.ToString(NumberFormatInfo.InvariantInfo));

            return xmlNode;
        }

        public void LoadFromXml(
            XmlNode node,
            XmlInfo info
            )
        {
            // The ids are parsed in order, so if a later attribute fails to parse, the fields
            // already assigned keep their new values.
            LevelId = int.Parse(node.GetAttribute(LevelIdKeyword,false), NumberFormatInfo.InvariantInfo);
            ChapterId  = int.Parse(node.GetAttribute(ChapterIdKeyword,false), NumberFormatInfo.InvariantInfo);
            CampaignId = int.Parse(node.GetAttribute(CampaignIdKeyword,false), NumberFormatInfo.InvariantInfo);
            return;
        }

    }
}
