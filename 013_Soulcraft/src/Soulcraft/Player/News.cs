/*
 * One news entry that saves itself as attributes of a News element and reads them back. Numbers
 * and dates go through the invariant culture in both directions, so the text does not depend on
 * the machine's locale. Id, date, info and URL are read for any version, while LongNews is read
 * only for version 2 or later.
 */
using System;
using System.Globalization;
using Delta.Utilities.Xml;


namespace Soulcraft.Player
{
    public class News : IXmlSavable
    {
        public const string NewsFileKeyword = "NewsFile";
        public const string NewsKeyword = "News";
        private const string IdProperty = "Id";
        private const string DateProperty = "Date";
        private const string InfoProperty = "Info";
        private const string LongNewsProperty = "LongNews";
        private const string URLProperty = "URL";
		
		
		public int Id { get; set; }
        public DateTime Date { get; set; }
		public string Info { get; set; }
		public string LongNews { get; set; }
		public string URL { get; set; }

        /// <summary>
        /// The default entry has id 1, the current local time, empty texts and a fixed URL.
        /// </summary>
        public News() : this(1, DateTime.Now, "", "", "http://www.game-news.example")
		{
		}

        public News(int id, DateTime setDate, string setInfo, string news, string setURL)
        {
            Id = id;
            Date = setDate;
            Info = setInfo;
            LongNews = news;
            URL = setURL;
        }
        #region IXmlSavable Members

        public void SetIdentifier(int identifier)
        {
        }

        public int GetIdentifier(bool tellIfIdentifierNeeded)
        {
            return -1; // not supported
        }

        public virtual XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
        {
            XmlNode node = info.SaveToXml<News>(parentNode, NewsKeyword, this);

            node.AddAttribute(IdProperty, Id.ToString(CultureInfo.InvariantCulture.NumberFormat));
			// The invariant general pattern keeps whole seconds only, so a reloaded Date can
			// differ from the saved one by less than a second.
			node.AddAttribute(DateProperty, Date.ToString(CultureInfo.InvariantCulture.DateTimeFormat));
			node.AddAttribute(InfoProperty, Info);
			node.AddAttribute(URLProperty, URL);
			
			node.AddAttribute(LongNewsProperty, LongNews);

            return node;
        }

        public void LoadFromXml(XmlNode node, XmlInfo info)
        {
            // int.Parse and DateTime.Parse throw if the attribute is missing or malformed.
            Id = int.Parse(node.GetAttribute(IdProperty, false), CultureInfo.InvariantCulture.NumberFormat);
			Date = DateTime.Parse(node.GetAttribute(DateProperty, false), CultureInfo.InvariantCulture.DateTimeFormat);
			Info = node.GetAttribute(InfoProperty, false);
			URL = node.GetAttribute(URLProperty, false);
			if (info.CheckVersion(2))
            {
                // For older files, LongNews keeps whatever value the instance already had, which
                // is the empty string for a default entry.
                LongNews = node.GetAttribute(LongNewsProperty, false);
            }
        }

        #endregion
    }
}
