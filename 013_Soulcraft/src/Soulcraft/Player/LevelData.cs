/*
 * Stores a level number and three integer counters for it (successes, cancels and deaths), and
 * saves them as attributes of a single LevelData node. Every value is written and parsed with
 * invariant number formatting, so the stored text does not depend on the locale. ExtraData keeps a
 * list of these objects and saves or loads them with XmlInfo's list methods.
 */
using System.Globalization;
using Delta.Utilities.Xml;


namespace Soulcraft.Player
{
    public class LevelData : IXmlSavable
    {
        public const string LevelDataKeyword = "LevelData";

        private const string LevelProperty        = "Level";
        private const string SuccessCountProperty = "SuccessCount";
        private const string CancelCountProperty  = "CancelCount";
        private const string DeathCountProperty   = "DeathCount";
        

        public int Level;
        public int SuccessCount;
        public int CancelCount;
        public int DeathCount;


        //  ---------------------------------------------------------------
        
        public LevelData()
        {
        }

        
        public LevelData(int level, int successCount, int cancelCount, int deathCount)
        {
            Level        = level;
            SuccessCount = successCount;
            CancelCount  = cancelCount;
            DeathCount   = deathCount;
        }


        #region IXmlSavable Members

        /// <summary>
        /// Ignores its argument; this object has no identifier, and GetIdentifier returns -1
        /// whatever its flag.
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
            XmlNode node = info.SaveToXml<LevelData>(parentNode, LevelDataKeyword, this);

            // For example, Level 3 with 5 deaths gives Level="3" and DeathCount="5". Invariant
            // formatting writes a negative count with a plain leading minus in any culture.
            node.AddAttribute(LevelProperty,        Level.         ToString(CultureInfo.InvariantCulture.NumberFormat));
            node.AddAttribute(SuccessCountProperty, SuccessCount.  ToString(CultureInfo.InvariantCulture.NumberFormat));
            node.AddAttribute(CancelCountProperty,  CancelCount.   ToString(CultureInfo.InvariantCulture.NumberFormat));
            node.AddAttribute(DeathCountProperty,   DeathCount.    ToString(CultureInfo.InvariantCulture.NumberFormat));
            
            return node;
        }

        public void LoadFromXml(XmlNode node, XmlInfo info)
        {
            // Each int.Parse throws FormatException on non-integer text and OverflowException
            // outside the int range. When one fails, the fields parsed before it already hold
            // their new values and the later fields keep their old ones.
            Level        = int.Parse(node.GetAttribute(LevelProperty, false),        CultureInfo.InvariantCulture.NumberFormat);
            SuccessCount = int.Parse(node.GetAttribute(SuccessCountProperty, false), CultureInfo.InvariantCulture.NumberFormat);
            CancelCount  = int.Parse(node.GetAttribute(CancelCountProperty, false),  CultureInfo.InvariantCulture.NumberFormat);
            DeathCount   = int.Parse(node.GetAttribute(DeathCountProperty, false),   CultureInfo.InvariantCulture.NumberFormat);

        }
        #endregion
    }
}
