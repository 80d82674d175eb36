/*
 * Keeps a player's extra records: a UTC timestamp, a list of LevelData counters and a list of
 * SessionData entries. It writes them to one XML node through XmlInfo and reads them back from it.
 * The timestamp is stored as an attribute formatted in invariant culture. Both lists are written
 * with ListToXml and read back with ListFromXml, and loading replaces the list instances the
 * constructor created.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Delta.Utilities.Xml;


namespace Soulcraft.Player
{
    public class ExtraData : IXmlSavable
    {
        public const int   XmlVersion = 1;
        public const string ExtraDataFileKeyword = "ExtraDataFile";
        public const string ExtraDataKeyword     = "ExtraData";
        
        private const string LocalSyncTimeProperty     = "LocalSyncTime";
        private const string DeathPerLevelListProperty = "DeathPerLevelList";
        private const string SessionDataListProperty   = "SessionDataList";


        /// <summary>
        /// Set to the current UTC time on construction and by UpdateSyncTime, and overwritten with
        /// the parsed attribute by LoadFromXml.
        /// </summary>
        public DateTime                LocalSyncTime;
        public IList<LevelData>        DeathPerLevelList;
        public IList<SessionData> SessionDataList;


        //  ------------------------------------------------------------------

        public ExtraData()
        {
            // Both lists start empty, so entries can be added before any load happens.
            DeathPerLevelList = new List<LevelData>();
            SessionDataList   = new List<SessionData>();
            LocalSyncTime     = DateTime.UtcNow;
        }
        
        // ---------------------------------------------------------------------------------------------
        // UpdateSyncTime
        // ---------------------------------------------------------------------------------------------
        
        public void UpdateSyncTime()
        {
            LocalSyncTime = DateTime.UtcNow;
        }


        #region IXmlSavable Members

        /// <summary>
        /// Ignores its argument, and GetIdentifier returns -1 whatever its flag, so this object
        /// carries no identifier of its own.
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
            XmlNode node = info.SaveToXml<ExtraData>(parentNode, ExtraDataKeyword, this);

            // Invariant culture keeps the text the same whatever the machine's locale is, which
            // matches the format LoadFromXml parses with.
            node.AddAttribute(LocalSyncTimeProperty,     LocalSyncTime.ToString(CultureInfo.InvariantCulture.DateTimeFormat));

            info.ListToXml(node, DeathPerLevelListProperty, DeathPerLevelList);
            info.ListToXml(node, SessionDataListProperty, SessionDataList);

            return node;
        }

        public void LoadFromXml(XmlNode node, XmlInfo info)
        {
            // DateTime.Parse throws if the attribute text is not a date in that format, and then
            // the two lists below are not reloaded.
            LocalSyncTime     = DateTime.Parse(node.GetAttribute(LocalSyncTimeProperty, false), CultureInfo.InvariantCulture.DateTimeFormat);
                                
            DeathPerLevelList = info.ListFromXml<LevelData>(node, DeathPerLevelListProperty);
            SessionDataList   = info.ListFromXml<SessionData>(node, SessionDataListProperty);
        }
        #endregion
    }
}
