/*
 * Melee skill that keeps at most one enemy marked while it is active. Each Tick scans the level
 * for a marked enemy other than the one already tracked. When such an enemy turns up and one is
 * already tracked, the old unit's marks are removed and tracking moves to the new one, so a newer
 * mark replaces the older one.
 */
using System.Linq;
using System.Xml.Serialization;
using Soulcraft.Effects;
using Soulcraft.Engine;
using Soulcraft.Entities.Units;
using Soulcraft.Equipment;
using Soulcraft.Level;
using Soulcraft.AttributeModifiers.SpellBuffs;
using Delta.Utilities.Datatypes;

namespace Soulcraft.Skills.Shapes.Thief
{
    public class ThiefWeaponSkill : MeeleSkill
    {
        /// <summary>
        /// The tracked marked unit; it is replaced only when a different marked unit is found.
        /// </summary>
        private BaseUnit currentMarkedUnit;

        public ThiefWeaponSkill()
            : this(null)
        {

        }

        public ThiefWeaponSkill(BaseUnit setCaster)
            : base(BaseSkill.TrackingType.Meele, "ThiefWeaponSkill", setCaster, Soulcraft.Entities.Units.UnitRace.Angel)
        {
            this.SlashEffectMeshName = "SlashBMesh";
        }


        public override void Tick()
        {
            base.Tick();

            if (this.IsActive)
            {
                BaseUnit newMarkedTarget = null;

                this.Caster.ParentLevel.ForEachEntity(delegate(Entities.BaseEntity entity)
                {
                    BaseUnit unit = entity as BaseUnit;

                    if (unit != null)
                        if (unit != this.Caster)
                            if (unit != this.currentMarkedUnit)
                                if (!unit.IsDead)
                                    if (unit.Team != this.Caster.Team)
                                        if (unit.RecieveFriendlyFire || unit.Team != UnitTeam.Neutral)
                                        {
                                            bool hasMarkBuff = unit.ActiveBuffs.Any(modifier => modifier is MarkBuff);
                                            if (hasMarkBuff)
                                            {
                                                newMarkedTarget = unit;
                                                return true;
                                            }
                                        }
                    return true;
                });

                // The first marked unit found is simply adopted; marks are stripped only when a
                // second one replaces it.
                if (newMarkedTarget != null)
                {
                    if (this.currentMarkedUnit == null)
                    {
                        this.currentMarkedUnit = newMarkedTarget;
                    }
                    else if (newMarkedTarget != this.currentMarkedUnit)
                    {
                        foreach (var modifier in this.currentMarkedUnit.ActiveBuffs)
                        {
                            if (modifier is MarkBuff)
                            {
                                modifier.Deactivate();
                            }
                        }
                        this.currentMarkedUnit = newMarkedTarget;
                    }
                }
            }
        }
    }
}
