/*
 * Wraps a single string so it can be written to and read from XML through IXmlSavable, stored as a
 * Value attribute on a StringWrapper node. It needs no reference identifier, so GetIdentifier
 * returns -1 and SetIdentifier ignores its input.
 */
using Delta.Utilities.Xml;

namespace Soulcraft.Engine
{
    public class StringWrapper : IXmlSavable
    {
        private const string StringWrapperKeyword = "StringWrapper";

        private const string ValueProperty = "Value";

        public string Value { get; set; }

        public StringWrapper()
        {
            Value = "";
        }

        public StringWrapper(string value)
        {
            Value = value;
        }

        public void SetIdentifier(int identifier)
        {
            // do nothing, this object does not require an supporting identifier for references
        }

        public int GetIdentifier(bool tellIfIdentifierNeeded)
        {
            // does not require identifier
            return -1;
        }

        #region XML

        /// <summary>
        /// info creates the node under parentNode, and the string is then stored as an attribute on
        /// that node.
        /// </summary>
        public XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
        {
            XmlNode node = info.SaveToXml<StringWrapper>(parentNode, StringWrapperKeyword, this);

            node.AddAttribute(ValueProperty, this.Value);

            return node;
        }

        public void LoadFromXml(XmlNode node, XmlInfo info)
        {
            // Replaces Value with the attribute read from the node.
            this.Value = node.GetAttribute(ValueProperty, false);
        }
        #endregion
    }
}
