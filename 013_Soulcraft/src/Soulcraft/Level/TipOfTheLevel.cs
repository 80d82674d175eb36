/*
 * Serves a random localized tip. A single lazily created instance reads a list of localization
 * keys from the "TipOfLevel" content when it is constructed. GetRandomTipText picks one key at
 * random and returns its localized text.
 */
using Delta.ContentSystem.Xml;
using Delta.Utilities.Helpers;
using Delta.Utilities.Xml;
using System;
using System.Collections.Generic;

namespace Soulcraft.Level
{
    public class TipOfTheLevel: IXmlSavable
    {
        private const string TipOfLevelKeyword = "TipOfLevel";
        private const string TipKeyword = "Tip";
        private const string KeyProperty = "key";
        private static TipOfTheLevel instance;

        private List<String> tipKeys;

        /// <summary>
        /// Falls back to a fixed message when no keys were loaded, so an empty tip file still
        /// yields text.
        /// </summary>
        public static string GetRandomTipText()
        {
            if (Instance.tipKeys.Count > 0)
            {
                int index = RandomHelper.RandomInt(0, Instance.tipKeys.Count);
                return Delta.UserInterface.I18n.Localization.Get(Instance.tipKeys[index]);
            }
            else
            {
                return "no tips loaded, missing content?";
            }
        }

        private static TipOfTheLevel Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new TipOfTheLevel();
                }
                return instance;
            }
        }

        public TipOfTheLevel()
        {
            tipKeys = new List<string>();
            // Loading runs inside the constructor, so the keys are in place as soon as Instance
            // first returns.
            Load(TipOfLevelKeyword);
        }

        private void Load(string fileName)
        {
            XmlNode root;
            // A name ending in .xml or holding a path separator is read directly as a file; any
            // other name, such as TipOfLevel, is resolved through the content system.
            if (fileName.EndsWith(".xml") || fileName.Contains("/") || fileName.Contains("\\"))
            {
                root = XmlNode.LoadFile(fileName);
                XmlInfo info = new XmlInfo(root);
                LoadFromXml(root, info);
                info.LoadSaveFinished();
            }
            else
            {
                XmlContent data = new XmlContent(fileName);
                XmlInfo info = new XmlInfo(data.XmlData);
                LoadFromXml(data.XmlData, info);
                info.LoadSaveFinished();
            }
        }

        #region IXmlSavable Members
#pragma warning disable

        public void SetIdentifier(int identifier)
        {
        }

        public int GetIdentifier(bool tellIfIdentifierNeeded)
        {
            return -1;
        }

        /// <summary>
        /// Writes nothing and returns null; tips are only read.
        /// </summary>
        public XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
        {
            return null;
        }

        /// <summary>
        /// Takes the key attribute of every child node in order, appending to whatever tipKeys
        /// already holds.
        /// </summary>
        public void LoadFromXml(XmlNode node, XmlInfo info)
        {
            foreach (XmlNode childNode in node.Children)
            {
                tipKeys.Add(childNode.GetAttribute(KeyProperty, false));
            }
        }
#pragma warning restore
        #endregion
    }
}
