/*
 * Collects what a Preloader loads beyond the base data: sets of unit, skill and buff types, plus
 * flags for enemy groups and default quests. The Add methods skip null, and because the targets
 * are sets, a repeated type is stored once.
 */
using System;
using System.Collections.Generic;

using Delta.Utilities.Helpers.Preloading;

namespace Soulcraft.Engine
{
    public class PreloadData : BasePreloadData
    {
        /// <summary>
        /// Being hash sets, these keep each Type once, so the Preloader copies each unit or skill
        /// type only once.
        /// </summary>
        public HashSet<Type> UnitNames, SkillNames, BuffNames;
        public bool LoadEnemyGroups, LoadDefaultQuests;

        public PreloadData()
        {
            UnitNames = new HashSet<Type>();
            SkillNames = new HashSet<Type>();
            BuffNames = new HashSet<Type>();
            LoadEnemyGroups = false;
            LoadDefaultQuests = false;
        }

        public void AddUnit(Type unit)
        {
            if (unit != null)
                UnitNames.Add(unit);
        }

        public void AddSkill(Type skill)
        {
            if (skill != null)
                SkillNames.Add(skill);
        }

        public void AddBuff(Type buff)
        {
            if (buff != null)
                BuffNames.Add(buff);
        }

        public void AddDefaultQuests()
        {
            LoadDefaultQuests = true;
        }

        public void AddEnemyGroups()
        {
            LoadEnemyGroups = true;
        }
    }
}
