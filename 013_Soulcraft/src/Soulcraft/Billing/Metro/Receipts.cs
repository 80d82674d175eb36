/*
 * Keeps an ordered list of receipt strings and stores it as XML in Receipts.xml under the base
 * directory. Save builds a ReceiptsFile root, lets SaveToXml add a Receipts node that holds each
 * string wrapped as a StringWrapper, then writes the file. Load finds that Receipts child again
 * and passes it to LoadFromXml, which appends the non-empty strings. Add, Remove and
 * GetReceiptStrings work on the same in-memory list, so changes reach disk only when Save is
 * called.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Delta.Utilities.Helpers;
using Delta.Utilities.Xml;
using Soulcraft.Engine;

namespace Soulcraft.Billing.Metro
{
    public class Receipts : IXmlSavable
    {
        #region Members
        /// <summary>
        /// Keeps insertion order and allows duplicates; the same list is both saved and appended to
        /// by loading.
        /// </summary>
        private List<string> receiptList;
        #endregion Members

        #region Constructors
        public Receipts() : base()
        {
            receiptList = new List<string>();
        }
        #endregion Constructors

        #region Methods

        public void Add(string receipt)
        {
            receiptList.Add(receipt);
        }

        public void Remove(string receipt)
        {
            // List.Remove drops only the first equal entry, and a receipt that is not present
            // leaves the list unchanged.
            receiptList.Remove(receipt);
        }

        public string[] GetReceiptStrings()
        {
            // The result is a new array, so callers that change it do not alter the stored list.
            string[] result = new string[receiptList.Count];

            int counter = 0;
            foreach (string receipt in receiptList)
            {
                result[counter ++ ] = receipt;
            }
            return result;
        }

        /// <summary>
        /// A missing file, an unreadable root or a missing Receipts child leaves the list as it
        /// was. Loaded entries are appended to what is already held, so calling Load twice doubles
        /// every receipt.
        /// </summary>
        public void Load()
        {
            String filePath = Path.Combine(DirectoryHelper.GetBaseDirectory(), DefaultFilePath);
            
            if (FileHelper.Exists(filePath))
            {
                Delta.Utilities.Xml.XmlNode node = XmlNode.LoadFile(filePath);

                if (node != null)
                {
                    XmlInfo info = new XmlInfo(node);

                    // Save nests the Receipts node under the ReceiptsFile root, so it is looked up
                    // as a child here rather than read from the root itself.
                    XmlNode receiptsNode = node.GetChild(ReceiptsKeyword);
                    if (receiptsNode != null)
                    {
                        this.LoadFromXml(receiptsNode, info);
                        info.LoadSaveFinished();
                    }
                }
            }
        }

        public void Save()
        {
            string filePath = Path.Combine(DirectoryHelper.GetBaseDirectory(), DefaultFilePath);

            // Both overloads write the same layout, so only a file saved to the default path is
            // read back by Load.
            Save(filePath);
        }

        public void Save(String filename)
        {
            XmlNode serializationRootNode = new XmlNode(ReceiptsFileKeyword, true);
            XmlInfo info = new XmlInfo(serializationRootNode, XmlVersion, LoadSaveMode.InstanceMode);
            SaveToXml(serializationRootNode, info);
            info.LoadSaveFinished();
            serializationRootNode.Save(filename, false, false);
        }

        #region IXmlSavable Members

        public const int XmlVersion = 1;
        public const string ReceiptsFileKeyword = "ReceiptsFile";
        public const string ReceiptsKeyword = "Receipts";
        public const string ReceiptsListKeyword = "ReceiptsList";
        private const string DefaultFilePath = "Receipts.xml";

        public void SetIdentifier(int identifier)
        {
        }

        public int GetIdentifier(bool tellIfIdentifierNeeded)
        {
            // Always -1, for both argument values.
            return -1;
        }

        public XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
        {
            XmlNode node = info.SaveToXml<Receipts>(parentNode, ReceiptsKeyword, this);

            // Each string is wrapped because the list is written through ListToXml over
            // StringWrapper items.
            IList<StringWrapper> stringWrapperList = new List<StringWrapper>();
            foreach (string receipt in receiptList)
            {
                stringWrapperList.Add(new StringWrapper(receipt));
            }
            info.ListToXml<StringWrapper>(node, ReceiptsListKeyword, stringWrapperList);
            return node;
        }

        public void LoadFromXml(XmlNode node, XmlInfo info)
        {
            IList<StringWrapper> stringWrapperList = info.ListFromXml<StringWrapper>(node, ReceiptsListKeyword);

            foreach (StringWrapper wrapper in stringWrapperList)
            {
                // Empty strings are skipped, so an empty receipt that was saved does not come back
                // after a load.
                if (!wrapper.Value.Equals(""))
                {
                    receiptList.Add(wrapper.Value);
                }
            }
        }

        #endregion IXmlSavable Members

        #endregion Methods
    }
}
