/*
 * Boxes a single int so it can be written into an XmlNode as one element with a Value attribute
 * and read back from it. Both directions use the invariant number format, so the text does not
 * depend on the device culture. SetIdentifier stores nothing, and GetIdentifier returns -1
 * whatever is passed.
 */
using Android.Runtime;
using System.Globalization;

namespace Delta.Utilities.Xml.Wrapper
{
    /// <summary>
    /// Wrapper around an int value so that it can be saved with XmlInfo's SaveToXml() methods.
    /// </summary>
    [Preserve( AllMembers = true )]
	public class IntWrapper : IXmlSavable
    {
        private const string IntWrapperKeyword = "IntWrapper";
        private const string ValueProperty = "Value";

        /// <summary>
        /// The value of this wrapper.
        /// </summary>
        public int Value { get; set; }

        /// <summary>
        /// Default constructor, initializing value with 0.
        /// </summary>
        public IntWrapper()
        {
            this.Value = 0;
        }

        #region IXmlSavable Members

        /// <summary>
        /// Sets the identifier of this object.
        /// </summary>
        /// <param name="identifier">The new identifier of this object.</param>
        public void SetIdentifier( int identifier )
        {
        }

        /// <summary>
        /// Returns the identifier of this object.
        /// </summary>
        /// <param name="tellIfIdentifierNeeded">If true this object defines that is should use a special identifier, otherwise the default identifier is used.</param>
        /// <returns>The identifier of this object or the default identifier if this object doesn't want to use a special one.</returns>
        public int GetIdentifier( bool tellIfIdentifierNeeded )
        {
            // The same -1 is returned whether or not tellIfIdentifierNeeded is set.
            return -1;
        }

        public XmlNode SaveToXml( XmlNode parentNode, XmlInfo info )
        {
            // The returned node is the one this wrapper's attribute is written to.
            XmlNode newNode = info.SaveToXml<IntWrapper>( parentNode, IntWrapperKeyword, this );

            // The invariant format keeps the text free of culture-specific signs, so the int.Parse
            // in LoadFromXml reads it back unchanged; for example, 1234 is saved as "1234".
            newNode.AddAttribute( ValueProperty, this.Value.ToString( CultureInfo.InvariantCulture.NumberFormat ) );

            return newNode;
        }

        public void LoadFromXml( XmlNode node, XmlInfo info )
        {
            // Reads the attribute of this node only, not of its children. A missing attribute
            // comes back as an empty string, which makes int.Parse throw a FormatException.
            this.Value = int.Parse( node.GetAttribute( ValueProperty, false), CultureInfo.InvariantCulture.NumberFormat);
        }
        #endregion
    }
}
