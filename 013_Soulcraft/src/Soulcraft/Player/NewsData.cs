/*
 * Keeps an ordered list of news entries and moves it to and from XML, either as a text snippet or
 * as NewsData.xml in the base data directory. Entries are appended at the end, so Newest is the
 * last element and Oldest the first, and both return null when the list is empty. The list is
 * written and read only when the XmlInfo is in StaticMode, which Save always uses. A successful
 * load replaces the whole list instead of merging into it.
 */
using System;
using System.Collections.Generic;
using Delta.Utilities.Helpers;
using Delta.Utilities.Xml;

namespace Soulcraft.Player
{
    public class NewsData : IXmlSavable
    {
        public const string DefaultFilePath = "NewsData.xml";
        public const string DefaultTempFilePath = "NewsTemp.xml";
        public const string NewsDataFileKeyword = "NewsDataFile";
        public const string NewsDataKeyword = "NewsData";
        public const string NewsListProperty = "NewsList";
        /// <summary>
        /// Passed to XmlInfo on save and, unlike LoginData's version, not visible to callers.
        /// </summary>
        private const int XmlVersion = 2;

        private IList<News> news;

        public int Count
        {
            get { return news.Count; }
        }

        public News Newest
        {
            get
            {
                if (news.Count > 0)
                {
                    return news[news.Count - 1];
                }

                return null;
            }
        }

        /// <summary>
        /// Indices at or beyond Count return null; a negative index goes to the list, which throws.
        /// </summary>
        public News this[int i]
        {
            get
            {
                if (i < news.Count)
                {
                    return news[i];
                }

                return null;
            }
        }

        public News Oldest
        {
            get
            {
                if (news.Count > 0)
                {
                    return news[0];
                }

                return null;
            }
        }

        public NewsData()
        {
            news = new List<News>();
        }

        public void Add(News newNews)
        {
            news.Add(newNews);
        }

        /// <summary>
        /// The new id is Count + 1, so ids follow the count, not the highest id: with entries 1, 2
        /// and 3, removing entry 2 and then adding gives id 3 again.
        /// </summary>
        public void Add(DateTime date, string info, string news, string url)
        {
            Add(new News(Count + 1, date, info, news, url));
        }

        /// <summary>
        /// News defines no Equals, so only that exact instance is removed; a copy with the same
        /// fields is not.
        /// </summary>
        public bool Remove(News newsToRemove)
        {
            return news.Remove(newsToRemove);
        }

        /// <summary>
        /// Parses XML text rather than a file. It returns false and leaves the list unchanged when
        /// LoadSnippet gives null or the text has no NewsData child.
        /// </summary>
        public bool Load(string xmlData)
        {
            XmlNode node = XmlNode.LoadSnippet(xmlData);
            if (node != null)
            {
                XmlInfo info = new XmlInfo(node);
                XmlNode newsDataNode = node.GetChild(NewsDataKeyword, false);
                if (newsDataNode != null)
                {
                    LoadFromXml(newsDataNode, info);
                    info.LoadSaveFinished();
                    return true;
                }
            }

            return false;
        }

        public bool Load()
        {
            const string filePath = DefaultFilePath;

            // Built with "/" exactly as Save builds it, so Load and Save use the same file.
            var filename = DirectoryHelper.GetBaseDataDirectory() + "/" + filePath;

            if (FileHelper.Exists(filename))
            {
                XmlNode node = XmlNode.LoadFile(filename);
                if (node != null)
                {
                    XmlInfo info = new XmlInfo(node);
                    XmlNode newsDataNode = node.GetChild(NewsDataKeyword, false);
                    if (newsDataNode != null)
                    {
                        LoadFromXml(newsDataNode, info);
                        info.LoadSaveFinished();
                        return true;
                    }
                }
            }

            return false;
        }

        public void Save()
        {
            var filename = DirectoryHelper.GetBaseDataDirectory() + "/" + DefaultFilePath;
            Save(filename);
        }

        public void Save(string filename)
        {
            XmlNode rootNode = new XmlNode(NewsDataFileKeyword, true);
            // StaticMode is what makes SaveToXml write the list; in any other mode no entries
            // would be written.
            XmlInfo info = new XmlInfo(rootNode, XmlVersion, LoadSaveMode.StaticMode);
            SaveToXml(rootNode, info);
            info.LoadSaveFinished();
            rootNode.Save(filename);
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
            XmlNode node = info.SaveToXml<NewsData>(parentNode, NewsDataKeyword, this);
            if (info.Mode == LoadSaveMode.StaticMode)
            {
                info.ListToXml<News>(node, NewsListProperty, news);
            }

            return node;
        }

        public void LoadFromXml(XmlNode node, XmlInfo info)
        {
            if (info.Mode == LoadSaveMode.StaticMode)
            {
                // The list object is replaced, so entries added before loading are dropped.
                news = info.ListFromXml<News>(node, NewsListProperty);
            }
        }

        #endregion
    }
}
