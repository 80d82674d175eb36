using System.Collections.Generic;

using Delta.Utilities.Xml;

namespace Soulcraft.Engine.Achievements
{
    /// <summary>
    /// This class acts as a loading and saving target for the achievements.
    /// It stores a map of all known achievements and their restrictions.
    /// </summary>
    public class AchievementProperties : IXmlSavable
    {
        #region ----- Private Variables -----
        /// <summary>
        /// This is the list of all known achievements.
        /// </summary>
        List<KeyValuePair<SoulcraftAchievements, AchievementDefinition>> knownAchievements;
        /// <summary>
        /// The keyword that identified properties of the achievements.
        /// </summary>
        private const string AchievementPropertiesKeyword = "AchievementProperties";
        /// <summary>
        /// The XML identifier so that every XML file has a unique identifier.
        /// </summary>
        int identifier;
        #endregion

        #region ----- Public Methods -----
        /// <summary>
        /// Tries to find a definition of the achievement, and return it, if not found creates a new one.
        /// </summary>
        /// <param name="id">The achievement ID of which to check.</param>
        /// <returns>Returns the achivements definition, or a new one if not found.</returns>
        public AchievementDefinition GetDefinitionOf(SoulcraftAchievements id)
        {
            // Find returns a default pair with a null Value when the id is missing, so a null here
            // means "not known". With duplicate ids, the first match in list order wins.
            var definition = knownAchievements.Find((pair) => pair.Key == id).Value;
            // The fallback definition is not added to the list, so it is neither saved nor
            // returned again on later calls.
            return definition != null ? definition : new AchievementDefinition(id);
        }
        #endregion

        #region ----- Constructor -----
        /// <summary>
        /// Creates a new AchievementProperties object, which can then be used to load and store all achievements.
        /// </summary>
        public AchievementProperties()
        {
            // A list of pairs rather than a dictionary, so loading a file with repeated ids keeps
            // every entry.
            knownAchievements = new List<KeyValuePair<SoulcraftAchievements, AchievementDefinition>>();
        }
        #endregion

        #region ----- File Management -----
        /// <summary>
        /// Sets the identifier for this file.
        /// </summary>
        /// <param name="identifier">ID of the file.</param>
        public void SetIdentifier(int identifier)
        {
            this.identifier = identifier;
        }
        /// <summary>
        /// Returns the identifier of this file.
        /// </summary>
        /// <param name="tellIfIdentifierNeeded">Returns whether or not the XmlWriter should write down the identifier</param>
        /// <returns>Returns the identifier of this file, or 1.</returns>
        public int GetIdentifier(bool tellIfIdentifierNeeded)
        {
            // When the writer asks whether an identifier is needed, this answers with 1 instead of
            // the stored value.
            if(tellIfIdentifierNeeded)
            {
                return 1;
            }
            return identifier;
        }
        #endregion

        #region ----- Xml Saving and Loading -----
        /// <summary>
        /// Saves this entry as a XmlNode.
        /// </summary>
        /// <param name="parentNode">The node this node will be placed under.</param>
        /// <returns>Returns the created node for adding to the parent.</returns>
        public XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
        {
            // Create entries
            XmlNode entry = info.SaveToXml(parentNode, AchievementPropertiesKeyword, this);
            // Definitions are written in list order, which is the order they were loaded or added.
            foreach (KeyValuePair<SoulcraftAchievements, AchievementDefinition> pair in knownAchievements)
            {
                pair.Value.SaveToXml(entry, info);
            }
            return entry;
        }
        /// <summary>
        /// Loads in this entry from a XmlNode.
        /// </summary>
        /// <param name="node">The node to load the entry from.</param>
        /// <param name="info">Optional info for saving and loading xml files.</param>
        public void LoadFromXml(XmlNode node, XmlInfo info)
        {
            // Every child node is read as a definition, whatever its name. Entries are appended,
            // so loading twice into the same object duplicates them.
            foreach (XmlNode subNode in node.Children)
            {
                AchievementDefinition definition = new AchievementDefinition();
                definition.LoadFromXml(subNode, info);
                knownAchievements.Add(new KeyValuePair<SoulcraftAchievements, AchievementDefinition>(definition.Id, definition));
            }
        }
        #endregion
    }
}
