/*
 * Periodically applies a buff to the caster's teammates. Once per second, Tick scans the caster's
 * level when unlimited range is set and collects every unit other than the caster that is on the
 * caster's team. It then calls Activate on the single stored BaseBuff once for each collected
 * unit, so all targets share one buff object. Preloading adds the buff's own data to the skill's,
 * and activation only defers to the base skill.
 */
using System.Collections.Generic;
using Soulcraft.Entities;
using Soulcraft.Entities.Units;
using Soulcraft.Engine;
using Soulcraft.Equipment;
using Delta.Rendering.Models;
using Delta.Utilities.Datatypes;
using BralaVan;
using Delta.Rendering.Cameras;
using Soulcraft.Skills;
using Delta.Utilities.Xml;
using Soulcraft.Helpers;
using Delta.Rendering;
using Soulcraft.AttributeModifiers;
using Soulcraft.Effects;

namespace Soulcraft.Skills.ActiveSkills.EnemySkills
{
    public class BuffSkill : ActiveSkill
    {
        private bool hasUnlimitedRange;
        private BaseBuff appliedBuff;
        
        /// <summary>
        /// Defaults to no caster, unlimited range and no buff, so the other constructor must supply
        /// a buff for Tick to have one to apply.
        /// </summary>
        public BuffSkill()
            : this(null, true, null)
        {

        }

        public BuffSkill(BaseUnit setCaster, bool setUnlimitedRange, BaseBuff setBuff)
            : base(TrackingType.Buff, "BuffSkill", setCaster, EquipmentType.Weapon, UnitRace.None)
        {
            AnimationName = "Attack";

            hasUnlimitedRange = setUnlimitedRange;
            appliedBuff = setBuff;
        }

        public override void GetPreloadData(PreloadData data)
        {
            base.GetPreloadData(data);

            if (appliedBuff != null)
            {
                appliedBuff.GetPreloadData(data);
            }
        }

        public override void Tick()
        {
            base.Tick();

            if (Time.CheckEvery(1.0f))
            {
                List<BaseUnit> targetUnits = new List<BaseUnit>();

                // Only this branch fills the list, and the level check skips casters that have no
                // parent level.
                if (hasUnlimitedRange && Caster.ParentLevel != null)
                {
                    Caster.ParentLevel.ForEachEntity(delegate(BaseEntity entity)
                    {
                        BaseUnit unit = entity as BaseUnit;

                        if (unit != null && unit != Caster && unit.Team == Caster.Team)
                        {
                            targetUnits.Add(unit);
                        }

                        // Returning true keeps the scan going so that every teammate is collected.
                        return true;
                    }, false);
                }

                if (targetUnits.Count > 0)
                {
                    foreach (BaseUnit unit in targetUnits)
                    {
                        appliedBuff.Activate(unit);
                    }
                }                
            }            
        }

        public override bool Activate(Vector targetPosition, bool direct)
        {
            if (base.Activate(targetPosition, direct))
            {
                return true;
            }

            return false;
        }

        public override string GetNamePrefix()
        {
            return "";
        }

        public override string GetNameSuffix()
        {
            return "";
        }
    }
}
