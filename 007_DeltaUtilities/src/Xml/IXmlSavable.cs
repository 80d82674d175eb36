namespace Delta.Utilities.Xml
{
    /// <summary>
    /// Interface for supporting XML in your class.
    /// </summary>
    public interface IXmlSavable
    {
        /// <summary>
        /// Sets the unique identifier so the object can be identified when saved in an XML
        /// </summary>
        void SetIdentifier(int identifier);

        /// <summary>
        /// Gets the identifier
        /// </summary>
        /// <param name="tellIfIdentifierNeeded">If set to true, will return Identifier.None if the property isn't needed pro loading the object</param>
        int GetIdentifier(bool tellIfIdentifierNeeded);

        /// <summary>
        /// Saves the object to an xml node
        /// </summary>
        /// <param name="parentNode">The node to save the object into</param>
        /// <param name="info">The xml info for the identifiers</param>
        XmlNode SaveToXml(XmlNode parentNode, XmlInfo info);

        /// <summary>
        /// Loads the object from an xml node
        /// </summary>
        /// <param name="node">The node to load the object from</param>
        /// <param name="info">The xml info for the identifiers</param>
        void LoadFromXml(XmlNode node, XmlInfo info);
    }

    /// <summary>
    /// The mode how to load and save an object via xml.
    /// </summary>
    public enum LoadSaveMode
    {
        /// <summary>
        /// Static mode: Can be used for tweaking static values only.
        /// </summary>
        StaticMode,
        /// <summary>
        /// Instance mode: Can be used to create an object, but only one per XmlSerializer
        /// </summary>
        InstanceMode,
        /// <summary>
        /// Full mode: Can be used to create an object, tweak static values, and also reference other gameobjects in your objects.
        /// </summary>
        FullMode
    };
}
