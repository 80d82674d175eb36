using Delta.Utilities.Xml;
using System;

namespace Soulcraft.Engine.Achievements
{
    /// <summary>
    /// Represents a definition of an <see cref="SoulcraftAchievements"/> in Soulcraft. These include
    /// all achievements available in Soulcraft, for example kill enemies or complete the
    /// abyss room.
    /// </summary>
    public class AchievementDefinition : IXmlSavable
    {

        #region Fields

        /// <summary>
        /// The Xml-keyword of an <see cref="AchievementDefinition"/>.
        /// </summary>
        private const string AchievementDefinitionKeyword = "Achievement";

        /// <summary>
        /// The Xml-keyword of the <see cref="SoulcraftAchievements"/> that this <see cref="AchievementDefinition"/>
        /// references.
        /// </summary>
        private const string AchievementIdKeyword = "AchievementId";

        /// <summary>
        /// The Xml-keyword of whether or not a tutorial for the
        /// <see cref="AchievementDefinition"/> is enabled.
        /// </summary>
        private const string TutorialEnabledKeyword = "TutorialEnabled";

        /// <summary>
        /// The identifier of this <see cref="AchievementDefinition"/>.
        /// </summary>
        private int identifier;

        /// <summary>
        /// The <see cref="SoulcraftAchievements"/> that this <see cref="AchievementDefinition"/>
        /// references.
        /// </summary>
        public SoulcraftAchievements Id;

        /// <summary>
        /// Whether or not tutorials are enabled for this <see cref="AchievementDefinition"/>
        /// </summary>
        public bool TutorialEnabled;
        #endregion

        #region Constructors

        /// <summary>
        /// Creates a new <see cref="AchievementDefinition"/> with <see cref="SoulcraftAchievements.Progress_Butcher"/>
        /// as the default.
        /// </summary>
        public AchievementDefinition() : this(SoulcraftAchievements.Progress_Butcher)
        { }

        /// <summary>
        /// Creates a new <see cref="AchievementDefinition"/> with the given
        /// <see cref="SoulcraftAchievements"/>.
        /// </summary>
        /// <param name="id">The id of the <see cref="SoulcraftAchievements"/>
        /// the <see cref="AchievementDefinition"/> should reference.</param>
        public AchievementDefinition(SoulcraftAchievements id)
        {
            // The default constructor passes Progress_Butcher here, so an instance created before
            // LoadFromXml references that achievement.
            Id = id;
            // Tutorials stay off unless set directly or loaded from XML.
            TutorialEnabled = false;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Sets the identifier for this <see cref="AchievementDefinition"/> so that
        /// it can be distinglished between other <see cref="AchievementDefinition"/>s.
        /// </summary>
        /// <param name="identifier">The new identifier of this
        /// <see cref="AchievementDefinition"/>.</param>
        public void SetIdentifier(int identifier)
        {
            // The identifier is neither saved nor loaded with the XML, so it has to be set again
            // after loading.
            this.identifier = identifier;
        }

        /// <summary>
        /// Gets the identifier of this <see cref="AchievementDefinition"/>, or 1 if
        /// <paramref name="tellIfIdentifierNeeded"/> is set.
        /// </summary>
        /// <param name="tellIfIdentifierNeeded">Whether or not to tell if an
        /// identifier is needed for this <see cref="AchievementDefinition"/>.</param>
        /// <returns>The identifier of this <see cref="AchievementDefinition"/>.</returns>
        public int GetIdentifier(bool tellIfIdentifierNeeded)
        {
            // When the flag is set the stored identifier is ignored and 1 comes back, whatever
            // SetIdentifier was given.
            if (tellIfIdentifierNeeded) { return 1; }
            return identifier;
        }
        #endregion

        #region IXmlSavable

        public XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
        {
            // The node is created through XmlInfo under the "Achievement" keyword; the two
            // attributes below are added to that node and read back by LoadFromXml.
            XmlNode node = info.SaveToXml<AchievementDefinition>(parentNode, AchievementDefinitionKeyword, this);

            // The enum is stored by name, not number, so reordering members keeps saved files
            // valid but renaming them does not.
            node.AddAttribute(AchievementIdKeyword, Id.ToString());
            node.AddAttribute(TutorialEnabledKeyword, TutorialEnabled.ToString());

            return node;
        }

        public void LoadFromXml(XmlNode node, XmlInfo info)
        {
            // Enum.Parse throws when the attribute text matches no SoulcraftAchievements member,
            // so a renamed member breaks loading of XML saved with the old name.
            Id = (SoulcraftAchievements)Enum.Parse(typeof(SoulcraftAchievements), node.GetAttribute(AchievementIdKeyword, false));
            // Boolean.Parse accepts only "True" or "False" in any casing, which matches what
            // bool.ToString wrote in SaveToXml; other text throws.
            TutorialEnabled = Boolean.Parse(node.GetAttribute(TutorialEnabledKeyword, false));
        }

        #endregion
    }
}
