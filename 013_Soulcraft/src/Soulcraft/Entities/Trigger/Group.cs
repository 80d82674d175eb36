using System;
using System.Collections.Generic;
using System.Globalization;
using Delta.Utilities.Helpers;
using Soulcraft.Entities.Units;
using Soulcraft.Entities.Units.Enemies;
using Delta.Utilities.Xml;
using Soulcraft.Multiplayer;

namespace Soulcraft.Entities.Trigger
{
    /// <summary>
    /// A set of enemy types spawned together; each call to GetEnemies builds fresh instances with
    /// randomized strength.
    /// </summary>
    [Android.Runtime.Preserve(AllMembers = true)]
    public class Group : IXmlSavable
    {
        /// <summary>
        /// This identifier is used, to indentifiy the saving and loading keyword.
        /// </summary>
        public const string GroupKeyword = "Group";

        /// <summary>
        /// XML identifier for the group type.
        /// </summary>
        private const string TypeProperty = "Type";

        /// <summary>
        /// XML Identifier for the race.
        /// </summary>
        private const string RaceProperty = "Race";

        /// <summary>
        /// Xml identifier for all enemy types.
        /// </summary>
        private const string EnemyListProperty = "EnemyList";

        /// <summary>
        /// XML identifier for the minimum level.
        /// </summary>
        private const string MinimumLevelProperty = "MinimumLevel";

        /// <summary>
        /// A list fo all enemy types.
        /// </summary>
        private List<Type> enemyList;

        /// <summary>
        /// Type of the group, specifies how the enemies are placed.
        /// </summary>
        public GroupType Type
        {
            get;
            private set;
        }

        /// <summary>
        /// race of the enemies. Important for the choice of the enemies.
        /// </summary>
        public UnitRace Race
        {
            get;
            private set;
        }

        /// <summary>
        /// Minimum level, to create enemies of that group.
        /// </summary>
        public int MinimumLevel
        {
            get;
            private set;
        }

        public Group()
        {
            enemyList = new List<Type>();

            Type = GroupType.Creeps;
            Race = UnitRace.Demon;
            MinimumLevel = 1;
        }

        public Group(GroupType type, UnitRace race, int minimumLevel)
            : this()
        {
            Type = type;
            Race = race;
            MinimumLevel = minimumLevel;
        }

        public void Add(Type enemyType)
        {
            enemyList.Add(enemyType);
        }

        public List<BaseEnemy> GetEnemies(int currentLevel, float elitePercentage)
        {
            List<BaseEnemy> enemies = new List<BaseEnemy>();

            foreach (Type t in enemyList)
            {
                // Each stored type needs a public parameterless constructor and must derive from
                // BaseEnemy, or this cast throws.
                BaseEnemy enemy = (BaseEnemy)Activator.CreateInstance(t);

                // Randomize the stat multiplier
                int statMultiplier = RandomHelper.GetRandomValueWithFactors(new List<int>() { 40, 15, 15, 15, 15 });

                switch (statMultiplier)
                {
                    case 1:
                        enemy.StatMultiplier -= 0.2f;
                        break;

                    case 2:
                        enemy.StatMultiplier += 0.2f;
                        break;

                    case 3:
                        enemy.StatMultiplier -= 0.4f;
                        break;

                    case 4:
                        enemy.StatMultiplier += 0.3f;
                        break;

                    default:
                        // Nothing on default
                        break;
                }

                // Add elite status for strong enemies
                if (RandomHelper.RandomFloat() >= 1.0f - elitePercentage)
                {
                    // Elite status overwrites any earlier modifier instead of adding to it, so an
                    // elite always ends at exactly 2.0. With elitePercentage 0.1 a roll of 0.9 or
                    // higher makes an elite.
                    enemy.StatMultiplier = 2.0f;
                }

                enemies.Add(enemy);
            }

            return enemies;
        }

        #region IXmlSavable implementation
        public void SetIdentifier(int identifier)
        {
        }

        public int GetIdentifier(bool tellIfIdentifierNeeded)
        {
            // Groups are not referenced by identifier, so -1 is returned and SetIdentifier ignores
            // its argument.
            return -1;
        }

        public XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
        {
            XmlNode node = info.SaveToXml(parentNode, GroupKeyword, this);

            node.AddAttribute(TypeProperty, Type.ToString());
            node.AddAttribute(RaceProperty, Race.ToString());
            // Invariant culture keeps the number readable by the Int32.Parse in LoadFromXml on any
            // device locale.
            node.AddAttribute(MinimumLevelProperty, MinimumLevel.ToString(CultureInfo.InvariantCulture.NumberFormat));

            //Add the enemies as children
            XmlNode enemyListNode = node.AddChild(EnemyListProperty);
            foreach (Type enemyType in enemyList)
            {
                XmlNode enemyTypeNode = enemyListNode.AddChild(TypeProperty);
                enemyTypeNode.AddAttribute(TypeProperty, enemyType.FullName);
            }

            return node;
        }
        
        public void LoadFromXml(XmlNode node, XmlInfo info)
        {
            Type = node.GetAttribute(TypeProperty, false).ToEnum<GroupType>();
            Race = node.GetAttribute(RaceProperty, false).ToEnum<UnitRace>();
            // Files older than version 2 have no minimum level, so the constructor default of 1
            // stays.
            if (info.CheckVersion(2))
            {
                MinimumLevel = Int32.Parse(node.GetAttribute(MinimumLevelProperty,false), CultureInfo.InvariantCulture.NumberFormat);
            }

            XmlNode enemyListNode = node.GetChild(EnemyListProperty, false);
            // The enemy list node must exist; loading appends to enemyList rather than replacing
            // it.
            XmlNode[] children = enemyListNode.Children;
            foreach (XmlNode child in children)
            {
                // Type.GetType returns null for a name it cannot resolve, and that null is still
                // added to the list.
                enemyList.Add(System.Type.GetType(child.GetAttribute(TypeProperty, false)));
            }
        }
        #endregion
    }
}
