/*
 * Wraps a System.Type so it can be written to and read from XML as the type's full name followed
 * by a comma and its assembly's name. On load, Type.GetType resolves that text back into a type.
 * It needs no reference identifier, so GetIdentifier returns -1.
 */
using Delta.Utilities.Xml;

using System;

namespace Soulcraft.Engine
{
    public class TypeWrapper : IXmlSavable
    {
        private const string TypeWrapperKeyword = "TypeWrapper";

        private const string ValueProperty = "Value";

        public Type Value { get; set; }

        public TypeWrapper() : this(null)
        {
        }

        public TypeWrapper(Type type)
        {
            Value = type;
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

        public XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
        {
            XmlNode node = info.SaveToXml<TypeWrapper>(parentNode, TypeWrapperKeyword, this);

            if (this.Value != null)
                node.AddAttribute(ValueProperty, this.Value.FullName + "," + this.Value.Assembly.GetName().Name);

            return node;
        }

        public void LoadFromXml(XmlNode node, XmlInfo info)
        {
            string type = node.GetAttribute(ValueProperty, false);
            // An empty attribute leaves Value unchanged.
            if (type != string.Empty)
                this.Value = Type.GetType(type);
        }
        #endregion
    }
}
