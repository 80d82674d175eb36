/*
 * Wraps a single float so it can be saved to and loaded from XML through IXmlSavable, stored as a
 * Value attribute on a FloatWrapper node.
 */
using System.Globalization;
using Delta.Utilities.Xml;

namespace Soulcraft.Engine
{
    public class FloatWrapper : IXmlSavable
    {
        private const string FloatWrapperKeyword = "FloatWrapper";

        private const string ValueProperty = "Value";

        public float Value { get; set; }

        public FloatWrapper()
        {
            this.Value = 0;
        }

        public void SetIdentifier(int identifier)
        {
        }
        /// <summary>
        /// The identifier methods carry no identity: GetIdentifier always returns -1 and
        /// SetIdentifier ignores its argument.
        /// </summary>
        public int GetIdentifier(bool tellIfIdentifierNeeded)
        {
            return -1;
        }

        public XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
        {
            XmlNode tempNode = info.SaveToXml<FloatWrapper>(parentNode, FloatWrapperKeyword, this);
            // Invariant culture keeps the decimal separator a dot whatever the device locale, so
            // saved text parses back the same everywhere.
            tempNode.AddAttribute(ValueProperty, this.Value.ToString(CultureInfo.InvariantCulture.NumberFormat));
            return tempNode;
        }

        public void LoadFromXml(XmlNode node, XmlInfo info)
        {
            // float.Parse throws if the attribute text is not a valid number, so a malformed node
            // fails the load instead of yielding zero.
            this.Value = float.Parse(node.GetAttribute(ValueProperty, false), CultureInfo.InvariantCulture.NumberFormat);
        }
    }
}
