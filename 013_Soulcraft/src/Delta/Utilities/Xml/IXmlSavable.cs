/*
 * XML persistence contract with an integer identifier. Preserve keeps every member from being
 * stripped by the Xamarin Android linker.
 */
using System.Xml;
using Android.Runtime;

namespace Delta.Utilities.Xml
{
    [Preserve(AllMembers = true)]
    public interface IXmlSavable
    {
        void SetIdentifier(int identifier);

        int GetIdentifier(bool tellIfIdentifierNeeded);

        XmlNode SaveToXml(XmlNode parentNode, XmlInfo info);

        void LoadFromXml(XmlNode node, XmlInfo info);
    }
}
