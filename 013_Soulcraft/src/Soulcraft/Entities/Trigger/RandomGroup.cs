/*
 * Picks a random enemy group for a requested race, group type and level from a table of predefined
 * groups, and reads or writes that table as XML. A private singleton, built on first use, holds
 * one array of group lists per race (demon, human, angel), indexed by GroupType. LoadDefaultValues
 * must fill the table before GetRandomGroup is useful. It files each loaded Group by that group's
 * own race and type through AddGroup. GetRandomGroup filters one list by minimum level, falls back
 * to Creeps when nothing qualifies, and lets the chosen Group build the enemies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Delta.ContentSystem.Xml;
using Delta.Utilities.Helpers;
using Delta.Utilities.Xml;
using Soulcraft.Entities.Units;
using Soulcraft.Entities.Units.Enemies;
using CannonFodderEnemies = Soulcraft.Entities.Units.Enemies.CannonFodderEnemies;
using HealerEnemies = Soulcraft.Entities.Units.Enemies.HealerEnemies;
using MageEnemies = Soulcraft.Entities.Units.Enemies.MageEnemies;
using ManiacEnemies = Soulcraft.Entities.Units.Enemies.ManiacEnemies;
using RangerEnemies = Soulcraft.Entities.Units.Enemies.RangerEnemies;
using RogueEnemies = Soulcraft.Entities.Units.Enemies.RogueEnemies;
using TankEnemies = Soulcraft.Entities.Units.Enemies.TankEnemies;

namespace Soulcraft.Entities.Trigger
{
    /// <summary>
    /// Keeps every member of the class from being stripped by the Android linker, so members that
    /// are reached without a direct call in code still exist in linked builds.
    /// </summary>
    [Android.Runtime.Preserve(AllMembers = true)]
    public class RandomGroup : IXmlSavable
    {
        /// <summary>
        /// Version number that Save hands to XmlInfo. LoadDefaultValues builds its XmlInfo from the
        /// node alone and passes no version.
        /// </summary>
        public const int XmlVersion = 2;
        /// <summary>
        /// Each of the three race arrays holds one list per GroupType value, indexed by (int)type.
        /// The cast in GetGroups therefore lines up only while GroupType values run from zero
        /// without gaps. The constructor fills all three arrays, so after construction no array and
        /// no slot is null.
        /// </summary>
        private List<Group>[] angelGroups;
        private List<Group>[] demonGroups;
        private List<Group>[] humanGroups;
        /// <summary>
        /// Name of the root node that Save creates. LoadDefaultValues never checks the root's name;
        /// it only looks for the RandomGroupKeyword child beneath it.
        /// </summary>
        private const string RandomGroupFileKeyword = "RandomGroupFile";
        /// <summary>
        /// Name of the node that holds all groups. SaveToXml creates it under the root, and
        /// LoadDefaultValues looks for a child with this name to hand to LoadFromXml.
        /// </summary>
        private const string RandomGroupKeyword = "RandomGroup";

        // singleton
        private static RandomGroup internalInstance;

        /// <summary>
        /// Both static entry points, LoadDefaultValues and GetRandomGroup, reach the table through
        /// this property, so they share one set of lists. The first access builds an instance whose
        /// lists are all empty. Tests.GenerateGroups calls the private constructor directly instead
        /// and works on a separate instance that this property never returns.
        /// </summary>
        private static RandomGroup instance
        {
            get
            {
                // Created on first use; every later load or pick goes to this same object.
                if (internalInstance == null)
                {
                    internalInstance = new RandomGroup();
                }
                return internalInstance;
            }
        }

        /// <summary>
        /// Allocates the three race arrays, each with one empty list per GroupType. The order of
        /// the three calls does not matter, because each race writes only its own field. Being
        /// private, the constructor can be called only from this class and its nested Tests class.
        /// </summary>
        private RandomGroup()
        {
            InitGroup(UnitRace.Demon);
            InitGroup(UnitRace.Human);
            InitGroup(UnitRace.Angel);
        }

        /// <summary>
        /// Loads the group table into the singleton. With fromContent true it reads through the
        /// content system under the name "RandomGroups"; otherwise it reads
        /// Content/RandomGroups.xml below the base directory. Loaded groups are appended and
        /// nothing clears the lists first, so calling this twice puts every group into its list
        /// twice. If no XML or no RandomGroup child is found, the method returns without touching
        /// the table.
        /// </summary>
        public static void LoadDefaultValues(bool fromContent)
        {
            // Stays null when the chosen source yields nothing; the check below then turns the
            // whole call into a no-op.
            XmlNode superNode = null;

            if (fromContent)
            {
                // The content item is named without an extension, while the other branch names the
                // .xml file directly. Both branches end with a root node whose RandomGroup child
                // is looked up the same way.
                XmlContent content = new XmlContent("RandomGroups");
                superNode = content.XmlData;
            }
            else
            {
                // The path is joined with a forward slash onto whatever GetBaseDirectory returns.
                string fileName = DirectoryHelper.GetBaseDirectory() + "/Content/RandomGroups.xml";

                // A null result here falls through to the null check below, so nothing gets
                // loaded.
                superNode = XmlNode.LoadFile(fileName);
            }

            // When this check fails, the singleton is not touched and may still not exist;
            // GetRandomGroup will then find only empty lists.
            if (superNode != null)
            {
                // This XmlInfo gets only the root node, unlike the one Save builds with XmlVersion
                // and LoadSaveMode.InstanceMode. It is shared by every group read below.
                XmlInfo info = new XmlInfo(superNode);
                // Groups sit one level down, under a RandomGroup child of the root. This matches
                // the RandomGroupFile-then-RandomGroup layout that Save writes.
                XmlNode randomGroupNode = superNode.GetChild(RandomGroupKeyword, false);

                if (randomGroupNode != null)
                {
                    // Reading instance here creates the singleton if needed, so LoadFromXml always
                    // adds into the shared lists that GetRandomGroup reads.
                    instance.LoadFromXml(randomGroupNode, info);

                    // Called only after groups were read, mirroring the closing call Save makes
                    // after writing them.
                    info.LoadSaveFinished();
                }
            }
        }

        /// <summary>
        /// Writes every group held by this instance to an XML file. A RandomGroupFile root is made,
        /// SaveToXml adds the RandomGroup node with all groups beneath it, XmlInfo is finished, and
        /// only then is the tree written. The singleton is private, so the only caller shown is
        /// Tests, which saves its own freshly built instance.
        /// </summary>
        public void Save(string filename)
        {
            XmlNode superNode = new XmlNode(RandomGroupFileKeyword, true);
            // Uses XmlVersion and InstanceMode, while the loader's XmlInfo receives neither.
            XmlInfo info = new XmlInfo(superNode, XmlVersion, LoadSaveMode.InstanceMode);

            // The returned node is not needed here, since it already hangs under superNode.
            SaveToXml(superNode, info);

            // Finished before superNode.Save, so the file is written only after XmlInfo has
            // completed the save pass.
            info.LoadSaveFinished();

            // Writes to exactly the name given; Tests passes an absolute path.
            superNode.Save(filename);
        }

        /// <summary>
        /// Builds one empty list per GroupType value and stores the array in the field for the
        /// given race. A race other than Angel, Demon or Human matches no case, so the new array is
        /// dropped and no field changes.
        /// </summary>
        private void InitGroup(UnitRace enemyRace)
        {
            // The array length follows the number of GroupType values, so adding a value to that
            // enum grows every race's array on the next construction.
            int count = EnumHelper.GetCount<GroupType>();
            List<Group>[] groups = new List<Group>[count];

            // Every slot gets its own list. AddGroup and GetRandomGroup can therefore use a slot
            // without a null check, and no two types share a list.
            for (int i = 0; i < count; i++)
            {
                groups[i] = new List<Group>();
            }

            switch (enemyRace)
            {
                case UnitRace.Angel:
                    angelGroups = groups;
                    break;
                case UnitRace.Demon:
                    demonGroups = groups;
                    break;
                case UnitRace.Human:
                    humanGroups = groups;
                    break;
            }
        }

        /// <summary>
        /// Returns the enemies of one randomly chosen group. One race is drawn from enemyRaces, and
        /// that race's list for type is filtered to groups whose MinimumLevel is at most
        /// maxGroupLevel. One survivor is then drawn. enemyLevel and elitePercentage go only to
        /// that group's GetEnemies. enemyRaces must be non-empty and hold only Angel, Demon or
        /// Human, because GetGroups has no array for other races. The Creeps fallback keeps the
        /// same maxGroupLevel, so the drawn race needs a Creeps group at or below that level for
        /// the call to return.
        /// </summary>
        public static List<BaseEnemy> GetRandomGroup(UnitRace[] enemyRaces, GroupType type, int enemyLevel,
            int maxGroupLevel, float elitePercentage)
        {
            // The result of RandomInt is used directly as an index, so it must lie in 0 to Length
            // - 1. With { Demon, Human } it is 0 or 1, and every group considered from here on
            // belongs to that one race.
            UnitRace enemyRace = enemyRaces[RandomHelper.RandomInt(enemyRaces.Length)];
            // This is the live list held by the singleton, not a copy; it is only read here.
            List<Group> groups = instance.GetGroups(enemyRace, type);
            // A fresh list on every call, so filtering never changes the stored table.
            List<Group> selectedGroups = new List<Group>();

            // Keeps groups whose MinimumLevel is at most maxGroupLevel, so lower-level groups
            // always stay eligible as the level rises. Take the demon Creeps list built by
            // Tests.GenerateGroups, with minimums 1, 2, 2, 2, 3, 3, 4, 4, 5, 6 and eight at 15.
            // maxGroupLevel 4 keeps eight groups, 14 keeps ten, and 15 keeps all eighteen.
            foreach (Group g in groups)
            {
                if (g.MinimumLevel <= maxGroupLevel)
                {
                    selectedGroups.Add(g);
                }
            }

            // Nothing qualified, so the call repeats with only the race already drawn,
            // GroupType.Creeps and the same level arguments. For example, with the Tests table a
            // demon Suicide request at maxGroupLevel 5 finds nothing, because the lowest Suicide
            // minimum is 6. It then repeats as demon Creeps at 5 and picks among the nine groups
            // with minimum 1 to 5.
            if (selectedGroups.Count <= 0)
            {
                return GetRandomGroup(new UnitRace[] {enemyRace}, GroupType.Creeps, enemyLevel,
                    maxGroupLevel, elitePercentage);
            }

            // This two-argument RandomInt takes 0 and the count, and its result indexes
            // selectedGroups, so it must stay below Count, which is at least 1 here. Each
            // qualifying group holds one slot whatever its level. At maxGroupLevel 4, the single
            // minimum-1 Creeps group takes part on the same footing as a minimum-4 one.
            return selectedGroups[RandomHelper.RandomInt(0, selectedGroups.Count)].GetEnemies(enemyLevel,
                elitePercentage);
        }

        /// <summary>
        /// Picks one GroupType slot out of the race's array; the cast relies on GroupType values
        /// matching array indices.
        /// </summary>
        private List<Group> GetGroups(UnitRace race, GroupType type)
        {
            return GetGroups(race)[(int) type];
        }

        /// <summary>
        /// Returns the field array itself, so changes to its lists show up in the stored table. For
        /// a race with no case the result is null, and any index on it throws.
        /// </summary>
        private List<Group>[] GetGroups(UnitRace race)
        {
            List<Group>[] groups = null;

            switch (race)
            {
                case UnitRace.Angel:
                    groups = angelGroups;
                    break;
                case UnitRace.Demon:
                    groups = demonGroups;
                    break;
                case UnitRace.Human:
                    groups = humanGroups;
                    break;
            }

            return groups;
        }

        /// <summary>
        /// Files a group by its own Race and Type, not by where it came from, so a loaded group
        /// lands in the list its data names. Duplicates are kept and insertion order is preserved.
        /// A null group throws when its Race is read.
        /// </summary>
        private void AddGroup(Group group)
        {
            List<Group> groups = GetGroups(group.Race, group.Type);

            groups.Add(group);
        }

        #region IXmlSavable Members

        /// <summary>
        /// No identifier is stored; the value passed in is ignored.
        /// </summary>
        public void SetIdentifier(int identifier)
        {
        }

        /// <summary>
        /// Returns -1 for either value of tellIfIdentifierNeeded.
        /// </summary>
        public int GetIdentifier(bool tellIfIdentifierNeeded)
        {
            return -1;
        }

        /// <summary>
        /// Creates the RandomGroup node under parentNode through XmlInfo, then has each group write
        /// itself beneath it. Groups go out demon first, then human, then angel; within a race they
        /// follow GroupType index and then insertion order. LoadFromXml reads the children back in
        /// that sequence, and AddGroup sorts them by race and type again, so each list keeps its
        /// order through a save and load.
        /// </summary>
        public XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
        {
            XmlNode node = info.SaveToXml(parentNode, RandomGroupKeyword, this);

            // Demon lists are written first; the same loop shape repeats below for human and
            // angel.
            foreach (List<Group> groups in demonGroups)
            {
                if (groups != null)
                {
                    foreach (Group g in groups)
                    {
                        g.SaveToXml(node, info);
                    }
                }
            }

            // Human groups follow all demon groups. In the table Tests builds, these lists are
            // empty, so nothing is written here.
            foreach (List<Group> groups in humanGroups)
            {
                if (groups != null)
                {
                    foreach (var g in groups)
                    {
                        g.SaveToXml(node, info);
                    }
                }
            }

            // Angel groups are written last; like the human lists, they hold nothing when saved
            // from the Tests table.
            foreach (List<Group> groups in angelGroups)
            {
                if (groups != null)
                {
                    foreach (Group g in groups)
                    {
                        g.SaveToXml(node, info);
                    }
                }
            }

            // Returned so a caller can keep working with the node. Save ignores it because the
            // node already sits under its root.
            return node;
        }

        /// <summary>
        /// Treats every child of node as one Group, without checking the child's name, and adds
        /// each through AddGroup into the existing lists. Loading therefore appends rather than
        /// replaces, and an empty node leaves the table unchanged.
        /// </summary>
        public void LoadFromXml(XmlNode node, XmlInfo info)
        {
            XmlNode[] childrenNodes = node.Children;

            foreach (XmlNode child in childrenNodes)
            {
                // Each group goes to the list named by its own Race and Type, regardless of which
                // race block it was written in.
                AddGroup(info.LoadFromXml<Group>(child));
            }
        }

        #endregion

        #region test data

        /// <summary>
        /// Builds the demon group table in code and writes it with Save, so the resulting file
        /// holds exactly these groups in the layout LoadDefaultValues reads. Only demon groups are
        /// added, so the file contains no human or angel groups.
        /// </summary>
        public static class Tests
        {
            /// <summary>
            /// Works on its own RandomGroup, separate from the singleton. Running it changes
            /// nothing GetRandomGroup reads until the saved file is loaded.
            /// </summary>
            public static void GenerateGroups()
            {
                // The private constructor is reachable here because Tests is nested inside
                // RandomGroup. The new instance starts with empty lists for all three races.
                RandomGroup rg = new RandomGroup();

                // One variable is reused for every entry. Each new Group is stored by AddGroup
                // before the variable moves on, so no two entries share a Group object.
                Group group = null;
                // cannon fodder groups    
                group = new Group(GroupType.Creeps, UnitRace.Demon, 1);
                // Group takes the type, the race and the minimum level that GetRandomGroup
                // compares with maxGroupLevel. Each Add call appends one enemy type, so this first
                // entry lists HellHound five times. It is the only demon Creeps group with minimum
                // 1, so a demon request at maxGroupLevel 1 that ends in Creeps always gets this
                // group.
                group.Add(typeof(CannonFodderEnemies.HellHound));
                group.Add(typeof(CannonFodderEnemies.HellHound));
                group.Add(typeof(CannonFodderEnemies.HellHound));
                group.Add(typeof(CannonFodderEnemies.HellHound));
                group.Add(typeof(CannonFodderEnemies.HellHound));
                // Filed under the demon Creeps list, the list every demon fallback in
                // GetRandomGroup ends in.
                rg.AddGroup(group);

                // Three Creeps entries share minimum 2, so maxGroupLevel 2 widens the Creeps pick
                // from one group to four.
                group = new Group(GroupType.Creeps, UnitRace.Demon, 2);
                group.Add(typeof(RangerEnemies.Axemaster));
                group.Add(typeof(RangerEnemies.Axemaster));
                group.Add(typeof(CannonFodderEnemies.HellHound));
                group.Add(typeof(CannonFodderEnemies.HellHound));
                group.Add(typeof(CannonFodderEnemies.HellHound));
                rg.AddGroup(group);

                group = new Group(GroupType.Creeps, UnitRace.Demon, 2);
                group.Add(typeof(CannonFodderEnemies.HellHound));
                group.Add(typeof(CannonFodderEnemies.HellHound));
                group.Add(typeof(RangerEnemies.Axemaster));
                group.Add(typeof(RangerEnemies.Axemaster));
                group.Add(typeof(RangerEnemies.Axemaster));
                rg.AddGroup(group);

                group = new Group(GroupType.Creeps, UnitRace.Demon, 2);
                group.Add(typeof(RangerEnemies.Axemaster));
                group.Add(typeof(RangerEnemies.Axemaster));
                group.Add(typeof(RangerEnemies.Axemaster));
                group.Add(typeof(RangerEnemies.Axemaster));
                group.Add(typeof(CannonFodderEnemies.HellHound));
                rg.AddGroup(group);

                // Minimum 3 brings Grunt into Creeps; at maxGroupLevel 3 six Creeps groups
                // qualify.
                group = new Group(GroupType.Creeps, UnitRace.Demon, 3);
                group.Add(typeof(CannonFodderEnemies.Grunt));
                group.Add(typeof(CannonFodderEnemies.HellHound));
                group.Add(typeof(CannonFodderEnemies.HellHound));
                group.Add(typeof(CannonFodderEnemies.HellHound));
                group.Add(typeof(CannonFodderEnemies.HellHound));
                rg.AddGroup(group);

                group = new Group(GroupType.Creeps, UnitRace.Demon, 3);
                group.Add(typeof(CannonFodderEnemies.HellHound));
                group.Add(typeof(CannonFodderEnemies.HellHound));
                group.Add(typeof(CannonFodderEnemies.HellHound));
                group.Add(typeof(CannonFodderEnemies.Grunt));
                group.Add(typeof(RangerEnemies.Axemaster));
                rg.AddGroup(group);

                // Minimum 4 brings in Leech; from maxGroupLevel 4 this entry and the next make
                // eight eligible Creeps groups.
                group = new Group(GroupType.Creeps, UnitRace.Demon, 4);
                group.Add(typeof(CannonFodderEnemies.Leech));
                group.Add(typeof(CannonFodderEnemies.Leech));
                group.Add(typeof(CannonFodderEnemies.HellHound));
                group.Add(typeof(CannonFodderEnemies.HellHound));
                group.Add(typeof(CannonFodderEnemies.HellHound));
                rg.AddGroup(group);

                group = new Group(GroupType.Creeps, UnitRace.Demon, 4);
                group.Add(typeof(CannonFodderEnemies.Leech));
                group.Add(typeof(CannonFodderEnemies.Leech));
                group.Add(typeof(RangerEnemies.Axemaster));
                group.Add(typeof(RangerEnemies.Axemaster));
                group.Add(typeof(RangerEnemies.Axemaster));
                rg.AddGroup(group);

                // This entry and the minimum 6 one below are the last Creeps entries under 15. Any
                // maxGroupLevel from 6 to 14 therefore keeps the same ten Creeps groups.
                group = new Group(GroupType.Creeps, UnitRace.Demon, 5);
                group.Add(typeof(CannonFodderEnemies.Leech));
                group.Add(typeof(RangerEnemies.Axemaster));
                group.Add(typeof(CannonFodderEnemies.HellHound));
                group.Add(typeof(CannonFodderEnemies.HellHound));
                group.Add(typeof(CannonFodderEnemies.HellHound));
                rg.AddGroup(group);

                group = new Group(GroupType.Creeps, UnitRace.Demon, 6);
                group.Add(typeof(CannonFodderEnemies.Leech));
                group.Add(typeof(CannonFodderEnemies.Leech));
                group.Add(typeof(CannonFodderEnemies.Grunt));
                group.Add(typeof(RangerEnemies.Axemaster));
                group.Add(typeof(RangerEnemies.Axemaster));
                rg.AddGroup(group);

                // Eight Creeps entries start at 15, so the Creeps pool jumps from ten to eighteen
                // at maxGroupLevel 15. FelHound appears in Creeps only from here on.
                group = new Group(GroupType.Creeps, UnitRace.Demon, 15);
                group.Add(typeof(CannonFodderEnemies.FelHound));
                group.Add(typeof(CannonFodderEnemies.FelHound));
                group.Add(typeof(CannonFodderEnemies.HellHound));
                group.Add(typeof(CannonFodderEnemies.HellHound));
                group.Add(typeof(CannonFodderEnemies.HellHound));
                rg.AddGroup(group);

                group = new Group(GroupType.Creeps, UnitRace.Demon, 15);
                group.Add(typeof(CannonFodderEnemies.Grunt));
                group.Add(typeof(CannonFodderEnemies.Grunt));
                group.Add(typeof(CannonFodderEnemies.FelHound));
                group.Add(typeof(CannonFodderEnemies.HellHound));
                group.Add(typeof(CannonFodderEnemies.HellHound));
                rg.AddGroup(group);

                group = new Group(GroupType.Creeps, UnitRace.Demon, 15);
                group.Add(typeof(CannonFodderEnemies.FelHound));
                group.Add(typeof(CannonFodderEnemies.Leech));
                group.Add(typeof(CannonFodderEnemies.Leech));
                group.Add(typeof(RangerEnemies.Axemaster));
                group.Add(typeof(RangerEnemies.Axemaster));
                rg.AddGroup(group);

                group = new Group(GroupType.Creeps, UnitRace.Demon, 15);
                group.Add(typeof(CannonFodderEnemies.FelHound));
                group.Add(typeof(CannonFodderEnemies.FelHound));
                group.Add(typeof(CannonFodderEnemies.Leech));
                group.Add(typeof(CannonFodderEnemies.Leech));
                group.Add(typeof(CannonFodderEnemies.HellHound));
                rg.AddGroup(group);

                group = new Group(GroupType.Creeps, UnitRace.Demon, 15);
                group.Add(typeof(CannonFodderEnemies.FelHound));
                group.Add(typeof(RangerEnemies.Axemaster));
                group.Add(typeof(RangerEnemies.Axemaster));
                group.Add(typeof(CannonFodderEnemies.HellHound));
                group.Add(typeof(CannonFodderEnemies.HellHound));
                rg.AddGroup(group);

                group = new Group(GroupType.Creeps, UnitRace.Demon, 15);
                group.Add(typeof(CannonFodderEnemies.FelHound));
                group.Add(typeof(CannonFodderEnemies.FelHound));
                group.Add(typeof(CannonFodderEnemies.Grunt));
                group.Add(typeof(RangerEnemies.Axemaster));
                group.Add(typeof(RangerEnemies.Axemaster));
                rg.AddGroup(group);

                group = new Group(GroupType.Creeps, UnitRace.Demon, 15);
                group.Add(typeof(CannonFodderEnemies.FelHound));
                group.Add(typeof(CannonFodderEnemies.FelHound));
                group.Add(typeof(CannonFodderEnemies.FelHound));
                group.Add(typeof(CannonFodderEnemies.HellHound));
                group.Add(typeof(CannonFodderEnemies.HellHound));
                rg.AddGroup(group);

                // Last Creeps entry; the demon Creeps list ends with eighteen groups.
                group = new Group(GroupType.Creeps, UnitRace.Demon, 15);
                group.Add(typeof(CannonFodderEnemies.FelHound));
                group.Add(typeof(CannonFodderEnemies.FelHound));
                group.Add(typeof(CannonFodderEnemies.FelHound));
                group.Add(typeof(CannonFodderEnemies.FelHound));
                group.Add(typeof(CannonFodderEnemies.Leech));
                rg.AddGroup(group);

                // Melee entries start at minimum 3, so a demon Melee request with maxGroupLevel 1
                // or 2 finds none and falls back to Creeps.
                group = new Group(GroupType.Melee, UnitRace.Demon, 3);
                group.Add(typeof(CannonFodderEnemies.Grunt));
                group.Add(typeof(CannonFodderEnemies.Grunt));
                group.Add(typeof(CannonFodderEnemies.Grunt));
                group.Add(typeof(CannonFodderEnemies.Grunt));
                group.Add(typeof(CannonFodderEnemies.HellHound));
                rg.AddGroup(group);

                group = new Group(GroupType.Melee, UnitRace.Demon, 3);
                group.Add(typeof(CannonFodderEnemies.Grunt));
                group.Add(typeof(CannonFodderEnemies.Grunt));
                group.Add(typeof(CannonFodderEnemies.Grunt));
                group.Add(typeof(CannonFodderEnemies.Grunt));
                group.Add(typeof(CannonFodderEnemies.Grunt));
                rg.AddGroup(group);

                group = new Group(GroupType.Melee, UnitRace.Demon, 4);
                group.Add(typeof(CannonFodderEnemies.Leech));
                group.Add(typeof(CannonFodderEnemies.Grunt));
                group.Add(typeof(CannonFodderEnemies.Grunt));
                group.Add(typeof(CannonFodderEnemies.Grunt));
                group.Add(typeof(CannonFodderEnemies.HellHound));
                rg.AddGroup(group);

                // At maxGroupLevel 6, five Melee groups qualify: the two at 3, the one at 4, and
                // the two at 6 starting here.
                group = new Group(GroupType.Melee, UnitRace.Demon, 6);
                group.Add(typeof(ManiacEnemies.StingerWasp));
                group.Add(typeof(ManiacEnemies.StingerWasp));
                group.Add(typeof(CannonFodderEnemies.Grunt));
                group.Add(typeof(CannonFodderEnemies.HellHound));
                group.Add(typeof(CannonFodderEnemies.HellHound));
                rg.AddGroup(group);

                group = new Group(GroupType.Melee, UnitRace.Demon, 6);
                group.Add(typeof(ManiacEnemies.StingerWasp));
                group.Add(typeof(ManiacEnemies.StingerWasp));
                group.Add(typeof(CannonFodderEnemies.Leech));
                group.Add(typeof(CannonFodderEnemies.Leech));
                group.Add(typeof(CannonFodderEnemies.Grunt));
                rg.AddGroup(group);

                // This entry and the next hold four enemies each. Group size varies by entry and
                // is set only by the number of Add calls.
                group = new Group(GroupType.Melee, UnitRace.Demon, 8);
                group.Add(typeof(CannonFodderEnemies.Grunt));
                group.Add(typeof(CannonFodderEnemies.Grunt));
                group.Add(typeof(ManiacEnemies.Snapper));
                group.Add(typeof(ManiacEnemies.StingerWasp));
                rg.AddGroup(group);

                group = new Group(GroupType.Melee, UnitRace.Demon, 8);
                group.Add(typeof(ManiacEnemies.Snapper));
                group.Add(typeof(CannonFodderEnemies.Grunt));
                group.Add(typeof(CannonFodderEnemies.HellHound));
                group.Add(typeof(CannonFodderEnemies.HellHound));
                rg.AddGroup(group);

                // Only three enemies in this entry. At maxGroupLevel 13 the Melee pool reaches ten
                // groups with this and the next two entries.
                group = new Group(GroupType.Melee, UnitRace.Demon, 13);
                group.Add(typeof(HealerEnemies.Resurrector));
                group.Add(typeof(RogueEnemies.WingedBrute));
                group.Add(typeof(RogueEnemies.ShadowMan));
                rg.AddGroup(group);

                group = new Group(GroupType.Melee, UnitRace.Demon, 13);
                group.Add(typeof(RogueEnemies.ShadowMan));
                group.Add(typeof(ManiacEnemies.Snapper));
                group.Add(typeof(CannonFodderEnemies.HellHound));
                group.Add(typeof(CannonFodderEnemies.HellHound));
                rg.AddGroup(group);

                group = new Group(GroupType.Melee, UnitRace.Demon, 13);
                group.Add(typeof(RogueEnemies.ShadowMan));
                group.Add(typeof(RogueEnemies.ShadowMan));
                group.Add(typeof(HealerEnemies.Resurrector));
                group.Add(typeof(CannonFodderEnemies.Grunt));
                rg.AddGroup(group);

                group = new Group(GroupType.Melee, UnitRace.Demon, 15);
                group.Add(typeof(CannonFodderEnemies.FelHound));
                group.Add(typeof(CannonFodderEnemies.FelHound));
                group.Add(typeof(CannonFodderEnemies.FelHound));
                group.Add(typeof(ManiacEnemies.StingerWasp));
                group.Add(typeof(RogueEnemies.WingedBrute));
                rg.AddGroup(group);

                group = new Group(GroupType.Melee, UnitRace.Demon, 15);
                group.Add(typeof(RogueEnemies.WingedBrute));
                group.Add(typeof(RogueEnemies.WingedBrute));
                group.Add(typeof(CannonFodderEnemies.FelHound));
                group.Add(typeof(CannonFodderEnemies.FelHound));
                group.Add(typeof(HealerEnemies.Resurrector));
                rg.AddGroup(group);

                group = new Group(GroupType.Melee, UnitRace.Demon, 18);
                group.Add(typeof(ManiacEnemies.Frenzy));
                group.Add(typeof(ManiacEnemies.Frenzy));
                group.Add(typeof(ManiacEnemies.StingerWasp));
                group.Add(typeof(CannonFodderEnemies.Grunt));
                group.Add(typeof(CannonFodderEnemies.Grunt));
                rg.AddGroup(group);

                group = new Group(GroupType.Melee, UnitRace.Demon, 18);
                group.Add(typeof(ManiacEnemies.Frenzy));
                group.Add(typeof(CannonFodderEnemies.FelHound));
                group.Add(typeof(CannonFodderEnemies.FelHound));
                group.Add(typeof(ManiacEnemies.StingerWasp));
                group.Add(typeof(ManiacEnemies.StingerWasp));
                rg.AddGroup(group);

                // Abomination appears in Melee from minimum 19, in three entries in a row.
                group = new Group(GroupType.Melee, UnitRace.Demon, 19);
                group.Add(typeof(TankEnemies.Abomination));
                group.Add(typeof(ManiacEnemies.StingerWasp));
                group.Add(typeof(CannonFodderEnemies.HellHound));
                group.Add(typeof(CannonFodderEnemies.HellHound));
                group.Add(typeof(CannonFodderEnemies.HellHound));
                rg.AddGroup(group);

                group = new Group(GroupType.Melee, UnitRace.Demon, 19);
                group.Add(typeof(TankEnemies.Abomination));
                group.Add(typeof(CannonFodderEnemies.FelHound));
                group.Add(typeof(CannonFodderEnemies.FelHound));
                group.Add(typeof(ManiacEnemies.StingerWasp));
                group.Add(typeof(ManiacEnemies.StingerWasp));
                rg.AddGroup(group);

                group = new Group(GroupType.Melee, UnitRace.Demon, 19);
                group.Add(typeof(TankEnemies.Abomination));
                group.Add(typeof(ManiacEnemies.Frenzy));
                group.Add(typeof(CannonFodderEnemies.HellHound));
                group.Add(typeof(CannonFodderEnemies.HellHound));
                rg.AddGroup(group);

                // FireGolem enters Melee at 20, in this and the next two entries.
                group = new Group(GroupType.Melee, UnitRace.Demon, 20);
                group.Add(typeof(TankEnemies.FireGolem));
                group.Add(typeof(TankEnemies.FireGolem));
                group.Add(typeof(RogueEnemies.ShadowMan));
                group.Add(typeof(CannonFodderEnemies.Grunt));
                group.Add(typeof(CannonFodderEnemies.Grunt));
                rg.AddGroup(group);

                group = new Group(GroupType.Melee, UnitRace.Demon, 20);
                group.Add(typeof(TankEnemies.FireGolem));
                group.Add(typeof(CannonFodderEnemies.Grunt));
                group.Add(typeof(CannonFodderEnemies.Grunt));
                group.Add(typeof(CannonFodderEnemies.HellHound));
                group.Add(typeof(CannonFodderEnemies.HellHound));
                rg.AddGroup(group);

                group = new Group(GroupType.Melee, UnitRace.Demon, 20);
                group.Add(typeof(TankEnemies.FireGolem));
                group.Add(typeof(TankEnemies.FireGolem));
                group.Add(typeof(ManiacEnemies.StingerWasp));
                group.Add(typeof(CannonFodderEnemies.HellHound));
                group.Add(typeof(CannonFodderEnemies.HellHound));
                rg.AddGroup(group);

                group = new Group(GroupType.Melee, UnitRace.Demon, 21);
                group.Add(typeof(RogueEnemies.Berserker));
                group.Add(typeof(RogueEnemies.WingedBrute));
                group.Add(typeof(RogueEnemies.WingedBrute));
                group.Add(typeof(CannonFodderEnemies.Grunt));
                group.Add(typeof(CannonFodderEnemies.Grunt));
                rg.AddGroup(group);

                group = new Group(GroupType.Melee, UnitRace.Demon, 21);
                group.Add(typeof(RogueEnemies.ShadowMan));
                group.Add(typeof(RogueEnemies.ShadowMan));
                group.Add(typeof(RogueEnemies.Berserker));
                group.Add(typeof(HealerEnemies.Resurrector));
                rg.AddGroup(group);

                group = new Group(GroupType.Melee, UnitRace.Demon, 21);
                group.Add(typeof(RogueEnemies.Berserker));
                group.Add(typeof(TankEnemies.Abomination));
                group.Add(typeof(ManiacEnemies.Snapper));
                rg.AddGroup(group);

                // The only Melee entry at 25. The Melee pool holds twenty-three groups for
                // maxGroupLevel 21 to 24 and twenty-four for 25 to 28.
                group = new Group(GroupType.Melee, UnitRace.Demon, 25);
                group.Add(typeof(MageEnemies.Succubus));
                group.Add(typeof(CannonFodderEnemies.FelHound));
                group.Add(typeof(CannonFodderEnemies.FelHound));
                group.Add(typeof(CannonFodderEnemies.FelHound));
                group.Add(typeof(ManiacEnemies.Snapper));
                rg.AddGroup(group);

                // The two minimum 29 entries are the last Melee groups, so a maxGroupLevel of 29
                // or more makes all twenty-six eligible.
                group = new Group(GroupType.Melee, UnitRace.Demon, 29);
                group.Add(typeof(TankEnemies.Ghost));
                group.Add(typeof(CannonFodderEnemies.HellHound));
                group.Add(typeof(CannonFodderEnemies.HellHound));
                group.Add(typeof(ManiacEnemies.StingerWasp));
                group.Add(typeof(ManiacEnemies.StingerWasp));
                rg.AddGroup(group);

                group = new Group(GroupType.Melee, UnitRace.Demon, 29);
                group.Add(typeof(TankEnemies.Ghost));
                group.Add(typeof(TankEnemies.Ghost));
                group.Add(typeof(TankEnemies.FireGolem));
                group.Add(typeof(CannonFodderEnemies.Grunt));
                rg.AddGroup(group);

                // Mixed entries also begin at minimum 3, so a Mixed request below 3 falls back to
                // Creeps just like Melee.
                group = new Group(GroupType.Mixed, UnitRace.Demon, 3);
                group.Add(typeof(RangerEnemies.Axemaster));
                group.Add(typeof(CannonFodderEnemies.HellHound));
                group.Add(typeof(CannonFodderEnemies.HellHound));
                group.Add(typeof(CannonFodderEnemies.Grunt));
                rg.AddGroup(group);

                group = new Group(GroupType.Mixed, UnitRace.Demon, 3);
                group.Add(typeof(CannonFodderEnemies.Grunt));
                group.Add(typeof(CannonFodderEnemies.Grunt));
                group.Add(typeof(RangerEnemies.Axemaster));
                group.Add(typeof(RangerEnemies.Axemaster));
                group.Add(typeof(RangerEnemies.Axemaster));
                rg.AddGroup(group);

                // Toxicist enters Mixed at 4, and Firemage follows at 5 in the next entry.
                group = new Group(GroupType.Mixed, UnitRace.Demon, 4);
                group.Add(typeof(MageEnemies.Toxicist));
                group.Add(typeof(MageEnemies.Toxicist));
                group.Add(typeof(RangerEnemies.Axemaster));
                group.Add(typeof(CannonFodderEnemies.HellHound));
                group.Add(typeof(CannonFodderEnemies.HellHound));
                rg.AddGroup(group);

                group = new Group(GroupType.Mixed, UnitRace.Demon, 5);
                group.Add(typeof(MageEnemies.Firemage));
                group.Add(typeof(RangerEnemies.Axemaster));
                group.Add(typeof(RangerEnemies.Axemaster));
                group.Add(typeof(CannonFodderEnemies.Grunt));
                group.Add(typeof(CannonFodderEnemies.Grunt));
                rg.AddGroup(group);

                group = new Group(GroupType.Mixed, UnitRace.Demon, 6);
                group.Add(typeof(ManiacEnemies.StingerWasp));
                group.Add(typeof(ManiacEnemies.StingerWasp));
                group.Add(typeof(RangerEnemies.Axemaster));
                group.Add(typeof(RangerEnemies.Axemaster));
                group.Add(typeof(CannonFodderEnemies.HellHound));
                rg.AddGroup(group);

                group = new Group(GroupType.Mixed, UnitRace.Demon, 8);
                group.Add(typeof(CannonFodderEnemies.HellHound));
                group.Add(typeof(ManiacEnemies.Snapper));
                group.Add(typeof(MageEnemies.Firemage));
                group.Add(typeof(MageEnemies.Firemage));
                rg.AddGroup(group);

                // Resurrector appears in Mixed from 10.
                group = new Group(GroupType.Mixed, UnitRace.Demon, 10);
                group.Add(typeof(HealerEnemies.Resurrector));
                group.Add(typeof(MageEnemies.Firemage));
                group.Add(typeof(MageEnemies.Firemage));
                group.Add(typeof(ManiacEnemies.StingerWasp));
                group.Add(typeof(ManiacEnemies.StingerWasp));
                rg.AddGroup(group);

                group = new Group(GroupType.Mixed, UnitRace.Demon, 11);
                group.Add(typeof(MageEnemies.LavaSpider));
                group.Add(typeof(HealerEnemies.Resurrector));
                group.Add(typeof(ManiacEnemies.StingerWasp));
                group.Add(typeof(ManiacEnemies.StingerWasp));
                rg.AddGroup(group);

                group = new Group(GroupType.Mixed, UnitRace.Demon, 12);
                group.Add(typeof(MageEnemies.LavaSpider));
                group.Add(typeof(MageEnemies.LavaSpider));
                group.Add(typeof(RogueEnemies.WingedBrute));
                group.Add(typeof(MageEnemies.Firemage));
                group.Add(typeof(MageEnemies.Firemage));
                rg.AddGroup(group);

                group = new Group(GroupType.Mixed, UnitRace.Demon, 12);
                group.Add(typeof(RogueEnemies.WingedBrute));
                group.Add(typeof(RogueEnemies.WingedBrute));
                group.Add(typeof(MageEnemies.Toxicist));
                group.Add(typeof(MageEnemies.Toxicist));
                group.Add(typeof(RangerEnemies.Axemaster));
                rg.AddGroup(group);

                group = new Group(GroupType.Mixed, UnitRace.Demon, 13);
                group.Add(typeof(RogueEnemies.ShadowMan));
                group.Add(typeof(RogueEnemies.ShadowMan));
                group.Add(typeof(MageEnemies.Toxicist));
                group.Add(typeof(MageEnemies.Toxicist));
                group.Add(typeof(CannonFodderEnemies.Grunt));
                rg.AddGroup(group);

                group = new Group(GroupType.Mixed, UnitRace.Demon, 13);
                group.Add(typeof(RogueEnemies.ShadowMan));
                group.Add(typeof(ManiacEnemies.Snapper));
                group.Add(typeof(RangerEnemies.Axemaster));
                group.Add(typeof(RangerEnemies.Axemaster));
                rg.AddGroup(group);

                group = new Group(GroupType.Mixed, UnitRace.Demon, 13);
                group.Add(typeof(MageEnemies.LavaSpider));
                group.Add(typeof(MageEnemies.Warlock));
                group.Add(typeof(CannonFodderEnemies.Grunt));
                group.Add(typeof(CannonFodderEnemies.Grunt));
                rg.AddGroup(group);

                // BroodWasp enters Mixed at 14.
                group = new Group(GroupType.Mixed, UnitRace.Demon, 14);
                group.Add(typeof(RangerEnemies.BroodWasp));
                group.Add(typeof(RangerEnemies.BroodWasp));
                group.Add(typeof(RangerEnemies.Axemaster));
                group.Add(typeof(RangerEnemies.Axemaster));
                group.Add(typeof(CannonFodderEnemies.Grunt));
                rg.AddGroup(group);

                // One of two Mixed entries with six enemies; the other is the minimum 16 entry
                // below.
                group = new Group(GroupType.Mixed, UnitRace.Demon, 15);
                group.Add(typeof(MageEnemies.Toxicist));
                group.Add(typeof(MageEnemies.Toxicist));
                group.Add(typeof(CannonFodderEnemies.FelHound));
                group.Add(typeof(CannonFodderEnemies.FelHound));
                group.Add(typeof(CannonFodderEnemies.FelHound));
                group.Add(typeof(ManiacEnemies.Snapper));
                rg.AddGroup(group);

                group = new Group(GroupType.Mixed, UnitRace.Demon, 15);
                group.Add(typeof(CannonFodderEnemies.FelHound));
                group.Add(typeof(CannonFodderEnemies.FelHound));
                group.Add(typeof(MageEnemies.Firemage));
                group.Add(typeof(RangerEnemies.BroodWasp));
                group.Add(typeof(RangerEnemies.BroodWasp));
                rg.AddGroup(group);

                // ShockWing enters Mixed here, at 16.
                group = new Group(GroupType.Mixed, UnitRace.Demon, 16);
                group.Add(typeof(RangerEnemies.ShockWing));
                group.Add(typeof(RangerEnemies.ShockWing));
                group.Add(typeof(RogueEnemies.WingedBrute));
                group.Add(typeof(RogueEnemies.WingedBrute));
                group.Add(typeof(ManiacEnemies.StingerWasp));
                group.Add(typeof(ManiacEnemies.StingerWasp));
                rg.AddGroup(group);

                group = new Group(GroupType.Mixed, UnitRace.Demon, 17);
                group.Add(typeof(MageEnemies.Warlock));
                group.Add(typeof(MageEnemies.Warlock));
                group.Add(typeof(CannonFodderEnemies.FelHound));
                group.Add(typeof(CannonFodderEnemies.HellHound));
                group.Add(typeof(CannonFodderEnemies.HellHound));
                rg.AddGroup(group);

                group = new Group(GroupType.Mixed, UnitRace.Demon, 18);
                group.Add(typeof(ManiacEnemies.Frenzy));
                group.Add(typeof(RangerEnemies.BroodWasp));
                group.Add(typeof(RangerEnemies.BroodWasp));
                group.Add(typeof(RogueEnemies.WingedBrute));
                rg.AddGroup(group);

                group = new Group(GroupType.Mixed, UnitRace.Demon, 19);
                group.Add(typeof(MageEnemies.Toxicist));
                group.Add(typeof(MageEnemies.Toxicist));
                group.Add(typeof(TankEnemies.Abomination));
                group.Add(typeof(CannonFodderEnemies.HellHound));
                group.Add(typeof(CannonFodderEnemies.HellHound));
                rg.AddGroup(group);

                group = new Group(GroupType.Mixed, UnitRace.Demon, 19);
                group.Add(typeof(TankEnemies.Abomination));
                group.Add(typeof(ManiacEnemies.StingerWasp));
                group.Add(typeof(ManiacEnemies.StingerWasp));
                group.Add(typeof(MageEnemies.Firemage));
                group.Add(typeof(MageEnemies.Firemage));
                rg.AddGroup(group);

                group = new Group(GroupType.Mixed, UnitRace.Demon, 20);
                group.Add(typeof(TankEnemies.FireGolem));
                group.Add(typeof(RangerEnemies.Axemaster));
                group.Add(typeof(RangerEnemies.Axemaster));
                group.Add(typeof(RangerEnemies.Axemaster));
                group.Add(typeof(RangerEnemies.BroodWasp));
                rg.AddGroup(group);

                group = new Group(GroupType.Mixed, UnitRace.Demon, 20);
                group.Add(typeof(MageEnemies.Warlock));
                group.Add(typeof(TankEnemies.FireGolem));
                group.Add(typeof(CannonFodderEnemies.HellHound));
                group.Add(typeof(CannonFodderEnemies.HellHound));
                group.Add(typeof(CannonFodderEnemies.HellHound));
                rg.AddGroup(group);

                group = new Group(GroupType.Mixed, UnitRace.Demon, 20);
                group.Add(typeof(MageEnemies.LavaSpider));
                group.Add(typeof(MageEnemies.LavaSpider));
                group.Add(typeof(TankEnemies.FireGolem));
                group.Add(typeof(RangerEnemies.ShockWing));
                group.Add(typeof(RangerEnemies.ShockWing));
                rg.AddGroup(group);

                group = new Group(GroupType.Mixed, UnitRace.Demon, 21);
                group.Add(typeof(RogueEnemies.Berserker));
                group.Add(typeof(RangerEnemies.BroodWasp));
                group.Add(typeof(RangerEnemies.BroodWasp));
                group.Add(typeof(CannonFodderEnemies.HellHound));
                group.Add(typeof(CannonFodderEnemies.HellHound));
                rg.AddGroup(group);

                group = new Group(GroupType.Mixed, UnitRace.Demon, 25);
                group.Add(typeof(MageEnemies.Toxicist));
                group.Add(typeof(MageEnemies.Toxicist));
                group.Add(typeof(MageEnemies.Succubus));
                group.Add(typeof(CannonFodderEnemies.Grunt));
                group.Add(typeof(CannonFodderEnemies.Grunt));
                rg.AddGroup(group);

                // Last Mixed entry, at minimum 29.
                group = new Group(GroupType.Mixed, UnitRace.Demon, 29);
                group.Add(typeof(TankEnemies.Ghost));
                group.Add(typeof(ManiacEnemies.Frenzy));
                group.Add(typeof(MageEnemies.Warlock));
                group.Add(typeof(MageEnemies.Warlock));
                rg.AddGroup(group);
                
                // Ranged entries start at minimum 2 with Axemaster only. At maxGroupLevel 2 to 4,
                // just this entry and the next qualify.
                group = new Group(GroupType.Ranged, UnitRace.Demon, 2);
                group.Add(typeof(RangerEnemies.Axemaster));
                group.Add(typeof(RangerEnemies.Axemaster));
                group.Add(typeof(RangerEnemies.Axemaster));
                group.Add(typeof(RangerEnemies.Axemaster));
                rg.AddGroup(group);

                group = new Group(GroupType.Ranged, UnitRace.Demon, 2);
                group.Add(typeof(RangerEnemies.Axemaster));
                group.Add(typeof(RangerEnemies.Axemaster));
                group.Add(typeof(RangerEnemies.Axemaster));
                group.Add(typeof(RangerEnemies.Axemaster));
                group.Add(typeof(RangerEnemies.Axemaster));
                rg.AddGroup(group);

                // Three Ranged entries at 5 bring the pool to five groups at maxGroupLevel 5 and
                // 6.
                group = new Group(GroupType.Ranged, UnitRace.Demon, 5);
                group.Add(typeof(RangerEnemies.Axemaster));
                group.Add(typeof(MageEnemies.Toxicist));
                group.Add(typeof(MageEnemies.Toxicist));
                group.Add(typeof(MageEnemies.Toxicist));
                rg.AddGroup(group);

                group = new Group(GroupType.Ranged, UnitRace.Demon, 5);
                group.Add(typeof(MageEnemies.Toxicist));
                group.Add(typeof(MageEnemies.Toxicist));
                group.Add(typeof(MageEnemies.Toxicist));
                group.Add(typeof(MageEnemies.Toxicist));
                rg.AddGroup(group);

                group = new Group(GroupType.Ranged, UnitRace.Demon, 5);
                group.Add(typeof(RangerEnemies.Axemaster));
                group.Add(typeof(RangerEnemies.Axemaster));
                group.Add(typeof(RangerEnemies.Axemaster));
                group.Add(typeof(MageEnemies.Toxicist));
                group.Add(typeof(MageEnemies.Toxicist));
                rg.AddGroup(group);

                // Minimum 7 has four entries, so nine Ranged groups qualify at maxGroupLevel 7 or
                // 8, and the entry at 9 makes ten.
                group = new Group(GroupType.Ranged, UnitRace.Demon, 7);
                group.Add(typeof(MageEnemies.Firemage));
                group.Add(typeof(MageEnemies.Firemage));
                group.Add(typeof(MageEnemies.Firemage));
                group.Add(typeof(RangerEnemies.Axemaster));
                group.Add(typeof(RangerEnemies.Axemaster));
                rg.AddGroup(group);

                group = new Group(GroupType.Ranged, UnitRace.Demon, 7);
                group.Add(typeof(MageEnemies.Toxicist));
                group.Add(typeof(MageEnemies.Toxicist));
                group.Add(typeof(MageEnemies.Firemage));
                group.Add(typeof(MageEnemies.Firemage));
                group.Add(typeof(RangerEnemies.Axemaster));
                rg.AddGroup(group);

                // Holds the same types in the same counts as the first minimum 7 entry. The list
                // keeps both, so this mix takes two slots among qualifying Ranged groups.
                group = new Group(GroupType.Ranged, UnitRace.Demon, 7);
                group.Add(typeof(MageEnemies.Firemage));
                group.Add(typeof(MageEnemies.Firemage));
                group.Add(typeof(MageEnemies.Firemage));
                group.Add(typeof(RangerEnemies.Axemaster));
                group.Add(typeof(RangerEnemies.Axemaster));
                rg.AddGroup(group);

                group = new Group(GroupType.Ranged, UnitRace.Demon, 7);
                group.Add(typeof(RangerEnemies.Axemaster));
                group.Add(typeof(RangerEnemies.Axemaster));
                group.Add(typeof(MageEnemies.Toxicist));
                group.Add(typeof(MageEnemies.Firemage));
                rg.AddGroup(group);

                group = new Group(GroupType.Ranged, UnitRace.Demon, 9);
                group.Add(typeof(MageEnemies.Firemage));
                group.Add(typeof(MageEnemies.Firemage));
                group.Add(typeof(MageEnemies.Firemage));
                group.Add(typeof(MageEnemies.Toxicist));
                group.Add(typeof(RangerEnemies.Axemaster));
                rg.AddGroup(group);

                // Resurrector appears in Ranged from 10; at maxGroupLevel 10 twelve Ranged groups
                // qualify.
                group = new Group(GroupType.Ranged, UnitRace.Demon, 10);
                group.Add(typeof(HealerEnemies.Resurrector));
                group.Add(typeof(MageEnemies.Firemage));
                group.Add(typeof(MageEnemies.Firemage));
                group.Add(typeof(MageEnemies.Toxicist));
                group.Add(typeof(MageEnemies.Toxicist));
                rg.AddGroup(group);

                group = new Group(GroupType.Ranged, UnitRace.Demon, 10);
                group.Add(typeof(HealerEnemies.Resurrector));
                group.Add(typeof(MageEnemies.Toxicist));
                group.Add(typeof(MageEnemies.Toxicist));
                group.Add(typeof(MageEnemies.Toxicist));
                group.Add(typeof(MageEnemies.Firemage));
                rg.AddGroup(group);

                group = new Group(GroupType.Ranged, UnitRace.Demon, 11);
                group.Add(typeof(MageEnemies.LavaSpider));
                group.Add(typeof(MageEnemies.LavaSpider));
                group.Add(typeof(RangerEnemies.Axemaster));
                group.Add(typeof(RangerEnemies.Axemaster));
                group.Add(typeof(RangerEnemies.Axemaster));
                rg.AddGroup(group);

                group = new Group(GroupType.Ranged, UnitRace.Demon, 11);
                group.Add(typeof(MageEnemies.LavaSpider));
                group.Add(typeof(MageEnemies.LavaSpider));
                group.Add(typeof(RangerEnemies.Axemaster));
                group.Add(typeof(MageEnemies.Firemage));
                rg.AddGroup(group);

                group = new Group(GroupType.Ranged, UnitRace.Demon, 13);
                group.Add(typeof(MageEnemies.Warlock));
                group.Add(typeof(MageEnemies.LavaSpider));
                group.Add(typeof(MageEnemies.LavaSpider));
                group.Add(typeof(MageEnemies.Firemage));
                group.Add(typeof(MageEnemies.Firemage));
                rg.AddGroup(group);

                group = new Group(GroupType.Ranged, UnitRace.Demon, 13);
                group.Add(typeof(MageEnemies.Warlock));
                group.Add(typeof(MageEnemies.Warlock));
                group.Add(typeof(RangerEnemies.Axemaster));
                group.Add(typeof(RangerEnemies.Axemaster));
                group.Add(typeof(MageEnemies.LavaSpider));
                rg.AddGroup(group);

                group = new Group(GroupType.Ranged, UnitRace.Demon, 14);
                group.Add(typeof(RangerEnemies.BroodWasp));
                group.Add(typeof(MageEnemies.Warlock));
                group.Add(typeof(RangerEnemies.Axemaster));
                group.Add(typeof(RangerEnemies.Axemaster));
                rg.AddGroup(group);

                group = new Group(GroupType.Ranged, UnitRace.Demon, 14);
                group.Add(typeof(RangerEnemies.BroodWasp));
                group.Add(typeof(RangerEnemies.BroodWasp));
                group.Add(typeof(RangerEnemies.Axemaster));
                group.Add(typeof(RangerEnemies.Axemaster));
                group.Add(typeof(MageEnemies.Firemage));
                rg.AddGroup(group);

                // ShockWing enters Ranged at 16.
                group = new Group(GroupType.Ranged, UnitRace.Demon, 16);
                group.Add(typeof(RangerEnemies.ShockWing));
                group.Add(typeof(RangerEnemies.ShockWing));
                group.Add(typeof(HealerEnemies.Resurrector));
                group.Add(typeof(MageEnemies.Firemage));
                rg.AddGroup(group);

                group = new Group(GroupType.Ranged, UnitRace.Demon, 16);
                group.Add(typeof(RangerEnemies.ShockWing));
                group.Add(typeof(RangerEnemies.ShockWing));
                group.Add(typeof(RangerEnemies.BroodWasp));
                group.Add(typeof(MageEnemies.LavaSpider));
                rg.AddGroup(group);

                // Four Ranged entries at 25 close the list, so from maxGroupLevel 25 all
                // twenty-four Ranged groups are eligible.
                group = new Group(GroupType.Ranged, UnitRace.Demon, 25);
                group.Add(typeof(MageEnemies.Succubus));
                group.Add(typeof(RangerEnemies.BroodWasp));
                group.Add(typeof(RangerEnemies.BroodWasp));
                group.Add(typeof(MageEnemies.Toxicist));
                rg.AddGroup(group);

                group = new Group(GroupType.Ranged, UnitRace.Demon, 25);
                group.Add(typeof(MageEnemies.Succubus));
                group.Add(typeof(MageEnemies.Firemage));
                group.Add(typeof(RangerEnemies.ShockWing));
                group.Add(typeof(RangerEnemies.ShockWing));
                rg.AddGroup(group);

                group = new Group(GroupType.Ranged, UnitRace.Demon, 25);
                group.Add(typeof(MageEnemies.Succubus));
                group.Add(typeof(MageEnemies.Succubus));
                group.Add(typeof(RangerEnemies.BroodWasp));
                group.Add(typeof(MageEnemies.Firemage));
                group.Add(typeof(MageEnemies.Firemage));
                rg.AddGroup(group);

                group = new Group(GroupType.Ranged, UnitRace.Demon, 25);
                group.Add(typeof(MageEnemies.Succubus));
                group.Add(typeof(RangerEnemies.ShockWing));
                group.Add(typeof(RangerEnemies.ShockWing));
                group.Add(typeof(MageEnemies.Warlock));
                group.Add(typeof(MageEnemies.Warlock));
                rg.AddGroup(group);

                // Suicide has the highest lowest minimum of the demon types, 6. Every demon
                // Suicide request below that falls back to Creeps.
                group = new Group(GroupType.Suicide, UnitRace.Demon, 6);
                group.Add(typeof(ManiacEnemies.StingerWasp));
                group.Add(typeof(ManiacEnemies.StingerWasp));
                group.Add(typeof(ManiacEnemies.StingerWasp));
                group.Add(typeof(CannonFodderEnemies.HellHound));
                group.Add(typeof(CannonFodderEnemies.HellHound));
                rg.AddGroup(group);

                group = new Group(GroupType.Suicide, UnitRace.Demon, 8);
                group.Add(typeof(ManiacEnemies.Snapper));
                group.Add(typeof(ManiacEnemies.Snapper));
                group.Add(typeof(ManiacEnemies.Snapper));
                group.Add(typeof(RangerEnemies.Axemaster));
                rg.AddGroup(group);

                group = new Group(GroupType.Suicide, UnitRace.Demon, 8);
                group.Add(typeof(ManiacEnemies.Snapper));
                group.Add(typeof(ManiacEnemies.Snapper));
                group.Add(typeof(ManiacEnemies.Snapper));
                group.Add(typeof(CannonFodderEnemies.Grunt));
                rg.AddGroup(group);

                // Demolitioner enters Suicide at 9 and appears in most Suicide entries after this
                // one.
                group = new Group(GroupType.Suicide, UnitRace.Demon, 9);
                group.Add(typeof(ManiacEnemies.Demolitioner));
                group.Add(typeof(ManiacEnemies.Demolitioner));
                group.Add(typeof(RangerEnemies.Axemaster));
                group.Add(typeof(RangerEnemies.Axemaster));
                rg.AddGroup(group);

                group = new Group(GroupType.Suicide, UnitRace.Demon, 9);
                group.Add(typeof(ManiacEnemies.Demolitioner));
                group.Add(typeof(MageEnemies.Toxicist));
                group.Add(typeof(RangerEnemies.Axemaster));
                group.Add(typeof(RangerEnemies.Axemaster));
                rg.AddGroup(group);

                group = new Group(GroupType.Suicide, UnitRace.Demon, 9);
                group.Add(typeof(ManiacEnemies.Demolitioner));
                group.Add(typeof(ManiacEnemies.StingerWasp));
                group.Add(typeof(MageEnemies.Toxicist));
                group.Add(typeof(MageEnemies.Toxicist));
                rg.AddGroup(group);

                group = new Group(GroupType.Suicide, UnitRace.Demon, 9);
                group.Add(typeof(ManiacEnemies.Demolitioner));
                group.Add(typeof(MageEnemies.Firemage));
                group.Add(typeof(RangerEnemies.Axemaster));
                group.Add(typeof(RangerEnemies.Axemaster));
                group.Add(typeof(RangerEnemies.Axemaster));
                rg.AddGroup(group);

                group = new Group(GroupType.Suicide, UnitRace.Demon, 9);
                group.Add(typeof(ManiacEnemies.Demolitioner));
                group.Add(typeof(RangerEnemies.Axemaster));
                group.Add(typeof(ManiacEnemies.Snapper));
                group.Add(typeof(ManiacEnemies.Snapper));
                rg.AddGroup(group);

                // LavaSpider joins Suicide at 11.
                group = new Group(GroupType.Suicide, UnitRace.Demon, 11);
                group.Add(typeof(ManiacEnemies.Demolitioner));
                group.Add(typeof(ManiacEnemies.Demolitioner));
                group.Add(typeof(MageEnemies.LavaSpider));
                group.Add(typeof(MageEnemies.LavaSpider));
                group.Add(typeof(CannonFodderEnemies.Grunt));
                rg.AddGroup(group);

                group = new Group(GroupType.Suicide, UnitRace.Demon, 12);
                group.Add(typeof(ManiacEnemies.Demolitioner));
                group.Add(typeof(RogueEnemies.WingedBrute));
                group.Add(typeof(CannonFodderEnemies.HellHound));
                group.Add(typeof(CannonFodderEnemies.HellHound));
                rg.AddGroup(group);

                group = new Group(GroupType.Suicide, UnitRace.Demon, 13);
                group.Add(typeof(ManiacEnemies.Demolitioner));
                group.Add(typeof(ManiacEnemies.Demolitioner));
                group.Add(typeof(RogueEnemies.ShadowMan));
                group.Add(typeof(ManiacEnemies.StingerWasp));
                rg.AddGroup(group);

                group = new Group(GroupType.Suicide, UnitRace.Demon, 13);
                group.Add(typeof(ManiacEnemies.Demolitioner));
                group.Add(typeof(MageEnemies.Warlock));
                group.Add(typeof(CannonFodderEnemies.Grunt));
                group.Add(typeof(CannonFodderEnemies.Grunt));
                rg.AddGroup(group);

                group = new Group(GroupType.Suicide, UnitRace.Demon, 15);
                group.Add(typeof(ManiacEnemies.Demolitioner));
                group.Add(typeof(CannonFodderEnemies.Grunt));
                group.Add(typeof(ManiacEnemies.StingerWasp));
                group.Add(typeof(ManiacEnemies.StingerWasp));
                rg.AddGroup(group);

                group = new Group(GroupType.Suicide, UnitRace.Demon, 16);
                group.Add(typeof(ManiacEnemies.Demolitioner));
                group.Add(typeof(RangerEnemies.ShockWing));
                group.Add(typeof(RangerEnemies.ShockWing));
                group.Add(typeof(ManiacEnemies.Snapper));
                group.Add(typeof(ManiacEnemies.Snapper));
                rg.AddGroup(group);

                // This entry, the next one and the minimum 19 entry are the Suicide entries from 9
                // upward without a Demolitioner.
                group = new Group(GroupType.Suicide, UnitRace.Demon, 18);
                group.Add(typeof(ManiacEnemies.Frenzy));
                group.Add(typeof(ManiacEnemies.Frenzy));
                group.Add(typeof(RangerEnemies.BroodWasp));
                group.Add(typeof(CannonFodderEnemies.FelHound));
                group.Add(typeof(CannonFodderEnemies.FelHound));
                rg.AddGroup(group);

                group = new Group(GroupType.Suicide, UnitRace.Demon, 18);
                group.Add(typeof(ManiacEnemies.Frenzy));
                group.Add(typeof(ManiacEnemies.Frenzy));
                group.Add(typeof(RangerEnemies.BroodWasp));
                group.Add(typeof(CannonFodderEnemies.HellHound));
                rg.AddGroup(group);

                group = new Group(GroupType.Suicide, UnitRace.Demon, 19);
                group.Add(typeof(ManiacEnemies.Frenzy));
                group.Add(typeof(TankEnemies.Abomination));
                group.Add(typeof(RangerEnemies.ShockWing));
                group.Add(typeof(RangerEnemies.ShockWing));
                rg.AddGroup(group);

                group = new Group(GroupType.Suicide, UnitRace.Demon, 20);
                group.Add(typeof(TankEnemies.FireGolem));
                group.Add(typeof(ManiacEnemies.Demolitioner));
                group.Add(typeof(ManiacEnemies.Demolitioner));
                group.Add(typeof(ManiacEnemies.Snapper));
                rg.AddGroup(group);

                group = new Group(GroupType.Suicide, UnitRace.Demon, 21);
                group.Add(typeof(RogueEnemies.Berserker));
                group.Add(typeof(ManiacEnemies.Demolitioner));
                group.Add(typeof(RangerEnemies.Axemaster));
                group.Add(typeof(RangerEnemies.Axemaster));
                rg.AddGroup(group);

                // Succubus joins Suicide at 25.
                group = new Group(GroupType.Suicide, UnitRace.Demon, 25);
                group.Add(typeof(ManiacEnemies.Demolitioner));
                group.Add(typeof(MageEnemies.Succubus));
                group.Add(typeof(CannonFodderEnemies.FelHound));
                group.Add(typeof(CannonFodderEnemies.FelHound));
                rg.AddGroup(group);

                group = new Group(GroupType.Suicide, UnitRace.Demon, 29);
                group.Add(typeof(ManiacEnemies.Demolitioner));
                group.Add(typeof(TankEnemies.Ghost));
                group.Add(typeof(CannonFodderEnemies.Grunt));
                group.Add(typeof(CannonFodderEnemies.Grunt));
                rg.AddGroup(group);

                // Insane entries start at minimum 5 with five Toxicist. At maxGroupLevel 5 this is
                // the only Insane group, so it is always the one chosen.
                group = new Group(GroupType.Insane, UnitRace.Demon, 5);
                group.Add(typeof(MageEnemies.Toxicist));
                group.Add(typeof(MageEnemies.Toxicist));
                group.Add(typeof(MageEnemies.Toxicist));
                group.Add(typeof(MageEnemies.Toxicist));
                group.Add(typeof(MageEnemies.Toxicist));
                rg.AddGroup(group);

                // At maxGroupLevel 6 the Insane pool holds two groups, this one and the one above.
                group = new Group(GroupType.Insane, UnitRace.Demon, 6);
                group.Add(typeof(ManiacEnemies.StingerWasp));
                group.Add(typeof(ManiacEnemies.StingerWasp));
                group.Add(typeof(ManiacEnemies.StingerWasp));
                group.Add(typeof(ManiacEnemies.StingerWasp));
                group.Add(typeof(ManiacEnemies.StingerWasp));
                rg.AddGroup(group);

                group = new Group(GroupType.Insane, UnitRace.Demon, 7);
                group.Add(typeof(MageEnemies.Firemage));
                group.Add(typeof(MageEnemies.Firemage));
                group.Add(typeof(MageEnemies.Firemage));
                group.Add(typeof(MageEnemies.Firemage));
                group.Add(typeof(MageEnemies.Firemage));
                rg.AddGroup(group);

                group = new Group(GroupType.Insane, UnitRace.Demon, 7);
                group.Add(typeof(MageEnemies.Firemage));
                group.Add(typeof(MageEnemies.Firemage));
                group.Add(typeof(MageEnemies.Firemage));
                group.Add(typeof(MageEnemies.Firemage));
                group.Add(typeof(MageEnemies.Toxicist));
                rg.AddGroup(group);

                // With this entry and the next, six Insane groups qualify at maxGroupLevel 8.
                group = new Group(GroupType.Insane, UnitRace.Demon, 8);
                group.Add(typeof(ManiacEnemies.Snapper));
                group.Add(typeof(ManiacEnemies.Snapper));
                group.Add(typeof(ManiacEnemies.Snapper));
                group.Add(typeof(ManiacEnemies.Snapper));
                group.Add(typeof(ManiacEnemies.StingerWasp));
                rg.AddGroup(group);

                group = new Group(GroupType.Insane, UnitRace.Demon, 8);
                group.Add(typeof(ManiacEnemies.Snapper));
                group.Add(typeof(ManiacEnemies.Snapper));
                group.Add(typeof(ManiacEnemies.Snapper));
                group.Add(typeof(RangerEnemies.Axemaster));
                rg.AddGroup(group);

                // Four Add calls of one type: an entry may consist of a single enemy type.
                group = new Group(GroupType.Insane, UnitRace.Demon, 9);
                group.Add(typeof(ManiacEnemies.Demolitioner));
                group.Add(typeof(ManiacEnemies.Demolitioner));
                group.Add(typeof(ManiacEnemies.Demolitioner));
                group.Add(typeof(ManiacEnemies.Demolitioner));
                rg.AddGroup(group);

                group = new Group(GroupType.Insane, UnitRace.Demon, 9);
                group.Add(typeof(ManiacEnemies.Demolitioner));
                group.Add(typeof(ManiacEnemies.Demolitioner));
                group.Add(typeof(ManiacEnemies.StingerWasp));
                group.Add(typeof(ManiacEnemies.StingerWasp));
                group.Add(typeof(ManiacEnemies.StingerWasp));
                rg.AddGroup(group);

                // Two Resurrector here; this is the only Insane entry with a HealerEnemies type.
                group = new Group(GroupType.Insane, UnitRace.Demon, 10);
                group.Add(typeof(HealerEnemies.Resurrector));
                group.Add(typeof(HealerEnemies.Resurrector));
                group.Add(typeof(ManiacEnemies.Snapper));
                group.Add(typeof(MageEnemies.Firemage));
                group.Add(typeof(MageEnemies.Firemage));
                rg.AddGroup(group);

                group = new Group(GroupType.Insane, UnitRace.Demon, 12);
                group.Add(typeof(RogueEnemies.WingedBrute));
                group.Add(typeof(RogueEnemies.WingedBrute));
                group.Add(typeof(RogueEnemies.WingedBrute));
                group.Add(typeof(RogueEnemies.WingedBrute));
                group.Add(typeof(MageEnemies.Toxicist));
                rg.AddGroup(group);

                // Entries need not be sorted by minimum: this 14 comes before a 13, and later a 20
                // comes before a 19. The filter in GetRandomGroup checks every group, so list
                // order never decides which groups qualify.
                group = new Group(GroupType.Insane, UnitRace.Demon, 14);
                group.Add(typeof(RangerEnemies.BroodWasp));
                group.Add(typeof(RangerEnemies.BroodWasp));
                group.Add(typeof(RangerEnemies.BroodWasp));
                group.Add(typeof(RangerEnemies.BroodWasp));
                group.Add(typeof(RangerEnemies.BroodWasp));
                rg.AddGroup(group);

                group = new Group(GroupType.Insane, UnitRace.Demon, 13);
                group.Add(typeof(RogueEnemies.ShadowMan));
                group.Add(typeof(RogueEnemies.ShadowMan));
                group.Add(typeof(RogueEnemies.ShadowMan));
                group.Add(typeof(RogueEnemies.ShadowMan));
                group.Add(typeof(MageEnemies.LavaSpider));
                rg.AddGroup(group);

                group = new Group(GroupType.Insane, UnitRace.Demon, 16);
                group.Add(typeof(RangerEnemies.ShockWing));
                group.Add(typeof(RangerEnemies.ShockWing));
                group.Add(typeof(RangerEnemies.ShockWing));
                group.Add(typeof(RangerEnemies.BroodWasp));
                group.Add(typeof(RangerEnemies.BroodWasp));
                rg.AddGroup(group);

                group = new Group(GroupType.Insane, UnitRace.Demon, 16);
                group.Add(typeof(RangerEnemies.ShockWing));
                group.Add(typeof(RangerEnemies.ShockWing));
                group.Add(typeof(RogueEnemies.WingedBrute));
                group.Add(typeof(RogueEnemies.WingedBrute));
                group.Add(typeof(RogueEnemies.WingedBrute));
                rg.AddGroup(group);

                // Warlock enters Insane at 17.
                group = new Group(GroupType.Insane, UnitRace.Demon, 17);
                group.Add(typeof(MageEnemies.Warlock));
                group.Add(typeof(MageEnemies.Warlock));
                group.Add(typeof(MageEnemies.Warlock));
                group.Add(typeof(RangerEnemies.BroodWasp));
                group.Add(typeof(RangerEnemies.BroodWasp));
                rg.AddGroup(group);

                group = new Group(GroupType.Insane, UnitRace.Demon, 18);
                group.Add(typeof(ManiacEnemies.Frenzy));
                group.Add(typeof(ManiacEnemies.Frenzy));
                group.Add(typeof(ManiacEnemies.Frenzy));
                group.Add(typeof(ManiacEnemies.Frenzy));
                group.Add(typeof(RangerEnemies.ShockWing));
                rg.AddGroup(group);

                group = new Group(GroupType.Insane, UnitRace.Demon, 20);
                group.Add(typeof(TankEnemies.FireGolem));
                group.Add(typeof(TankEnemies.FireGolem));
                group.Add(typeof(RogueEnemies.WingedBrute));
                group.Add(typeof(RogueEnemies.WingedBrute));
                group.Add(typeof(RogueEnemies.WingedBrute));
                rg.AddGroup(group);

                // At maxGroupLevel 19 this entry qualifies, while the minimum 20 entry just above
                // it does not.
                group = new Group(GroupType.Insane, UnitRace.Demon, 19);
                group.Add(typeof(TankEnemies.Abomination));
                group.Add(typeof(TankEnemies.Abomination));
                group.Add(typeof(TankEnemies.Abomination));
                group.Add(typeof(ManiacEnemies.StingerWasp));
                group.Add(typeof(ManiacEnemies.StingerWasp));
                rg.AddGroup(group);

                group = new Group(GroupType.Insane, UnitRace.Demon, 20);
                group.Add(typeof(TankEnemies.FireGolem));
                group.Add(typeof(TankEnemies.Abomination));
                group.Add(typeof(MageEnemies.LavaSpider));
                group.Add(typeof(MageEnemies.LavaSpider));
                rg.AddGroup(group);

                group = new Group(GroupType.Insane, UnitRace.Demon, 21);
                group.Add(typeof(RogueEnemies.Berserker));
                group.Add(typeof(RogueEnemies.Berserker));
                group.Add(typeof(RogueEnemies.Berserker));
                group.Add(typeof(RogueEnemies.WingedBrute));
                group.Add(typeof(RogueEnemies.WingedBrute));
                rg.AddGroup(group);

                group = new Group(GroupType.Insane, UnitRace.Demon, 21);
                group.Add(typeof(RogueEnemies.Berserker));
                group.Add(typeof(RogueEnemies.Berserker));
                group.Add(typeof(RogueEnemies.Berserker));
                group.Add(typeof(RogueEnemies.Berserker));
                group.Add(typeof(RangerEnemies.ShockWing));
                rg.AddGroup(group);

                // Three Insane entries at 25; Succubus appears in Insane only from here.
                group = new Group(GroupType.Insane, UnitRace.Demon, 25);
                group.Add(typeof(MageEnemies.Succubus));
                group.Add(typeof(MageEnemies.Succubus));
                group.Add(typeof(TankEnemies.Abomination));
                group.Add(typeof(TankEnemies.Abomination));
                group.Add(typeof(TankEnemies.Abomination));
                rg.AddGroup(group);

                group = new Group(GroupType.Insane, UnitRace.Demon, 25);
                group.Add(typeof(MageEnemies.Succubus));
                group.Add(typeof(MageEnemies.Succubus));
                group.Add(typeof(ManiacEnemies.Frenzy));
                group.Add(typeof(ManiacEnemies.Frenzy));
                group.Add(typeof(MageEnemies.Toxicist));
                rg.AddGroup(group);

                group = new Group(GroupType.Insane, UnitRace.Demon, 25);
                group.Add(typeof(MageEnemies.Succubus));
                group.Add(typeof(MageEnemies.Succubus));
                group.Add(typeof(MageEnemies.Succubus));
                group.Add(typeof(ManiacEnemies.Demolitioner));
                group.Add(typeof(MageEnemies.Warlock));
                rg.AddGroup(group);

                // The three minimum 29 entries end the Insane list, so at maxGroupLevel 29 or more
                // every Insane group qualifies.
                group = new Group(GroupType.Insane, UnitRace.Demon, 29);

                group.Add(typeof(TankEnemies.Ghost));
                group.Add(typeof(TankEnemies.FireGolem));
                group.Add(typeof(MageEnemies.Firemage));
                group.Add(typeof(MageEnemies.Firemage));
                rg.AddGroup(group);

                group = new Group(GroupType.Insane, UnitRace.Demon, 29);
                group.Add(typeof(TankEnemies.Ghost));
                group.Add(typeof(TankEnemies.Ghost));
                group.Add(typeof(TankEnemies.Ghost));
                group.Add(typeof(MageEnemies.Warlock));
                group.Add(typeof(MageEnemies.Warlock));
                rg.AddGroup(group);

                group = new Group(GroupType.Insane, UnitRace.Demon, 29);
                group.Add(typeof(TankEnemies.Ghost));
                group.Add(typeof(TankEnemies.Ghost));
                group.Add(typeof(RogueEnemies.ShadowMan));
                group.Add(typeof(RogueEnemies.ShadowMan));
                group.Add(typeof(RogueEnemies.ShadowMan));
                rg.AddGroup(group);

                // Writes the finished table to a fixed absolute path, with a RandomGroupFile root
                // and the RandomGroup node below it, which is the layout LoadDefaultValues reads.
                rg.Save(@"C:\code\RandomGroups.xml");
            }
        }

        #endregion
    }
}
