/*
 * Makes a boss blast that hits the area around the caster and then shoves units outward. Activate
 * records the caster's position as the blast centre. In one pass over units within AoERange, it
 * deals magical damage and a big knockback to each unit of another team, with neutral units
 * included only when they receive friendly fire. For as long as the skill stays active, Tick then
 * pushes units within AoERange of the caster outward from that recorded centre. ActivateEffect
 * spawns the effect at the caster, and the name parts come from localized keys with a random
 * number appended.
 */
using System;
using Soulcraft.Entities;
using Soulcraft.Entities.Units;
using Soulcraft.Engine;
using Soulcraft.Equipment;
using Delta.Rendering.Models;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Delta.UserInterface.I18n;
using BralaVan;
using Delta.Rendering.Cameras;
using Soulcraft.Skills;
using Delta.Utilities.Xml;
using Soulcraft.Helpers;
using Delta.Rendering;
using Soulcraft.Entities.Environment.LifeTimeEntities;
using Soulcraft.Entities.Projectiles;
using Soulcraft.Effects;
using Soulcraft.Level;
using RandomHelper = Delta.Utilities.Helpers.RandomHelper;

namespace Soulcraft.Skills.ActiveSkills.EnemySkills.Demon
{
    public class BossBlastSkill : ActiveSkill
    {
        private Vector blastPosition;

        public BossBlastSkill()
            : this(null)
        {

        }

        public BossBlastSkill(BaseUnit setCaster)
            : base(TrackingType.Blast, "Blast", setCaster, EquipmentType.Armor, UnitRace.None)
        {
            AnimationName = "HitGroundMotion";
        }

        public override void ActivateEffect()
        {
            base.ActivateEffect();

            EditorEffect.Activate(EffectName, Caster.Position + SoulcraftLevel.EffectOffsetFromGround);
        }

        public override bool Activate(Vector position, bool direct)
        {
            if (base.Activate(position, direct))
            {
                // Stored once so that the push in Tick keeps a fixed centre even if the caster
                // moves.
                blastPosition = Caster.Position;

                // Damage is gathered around the caster, and Tick pushes units away from the same
                // point.
                Caster.ParentLevel.ForEachEntity2D(delegate(BaseEntity entity)
                {
                    BaseUnit unit = entity as BaseUnit;

                    if (unit != null && unit != Caster)
                    {
                        if (unit.Team != Caster.Team)
                        {
                            if (unit.RecieveFriendlyFire || unit.Team != UnitTeam.Neutral)
                            {
                                unit.TakeDamage(Caster, new Damage(Caster.Level, Damage, this, ArmorModifiers, DamageType.Magical), true);
                                SkillHelper.ApplyBigKnockback(Caster, unit, false, true, Vector.Zero, false);
                            }
                        }
                    }

                    return true;
                }, Caster.Position, AoERange);

                return true;
            }

            return false;
        }

        public override void Tick()
        {
            base.Tick();

            if (IsActive)
            {
                Caster.ParentLevel.ForEachEntity2D(delegate(BaseEntity entity)
                {
                    BaseUnit unit = entity as BaseUnit;

                    if (unit != null && unit != Caster)
                    {
                        // There is no team check here, so any unit in range that allows knockback
                        // is pushed, allies included.
                        if (unit.AllowKnockback)
                        {
                            Vector knockDirection = unit.Position - blastPosition;
                            knockDirection.Normalize();

                            // At 15 units per second, a 0.016 s frame moves a unit 0.24 along the
                            // outward direction.
                            unit.Position += knockDirection * 15.0f * Time.Delta;
                        }
                    }

                    return true;
                }, Caster.Position, AoERange);
            }
        }

        public override string GetNamePrefix()
        {
            // The random number selects one of several localized prefix keys, so the name can
            // differ on each call.
            int randomNum = RandomHelper.RandomInt(1, 5);
            return Localization.Get("skill_blast_prefix" + randomNum.ToString());
        }

        public override string GetNameSuffix()
        {
            int randomNum = RandomHelper.RandomInt(1, 5);
            return Localization.Get("skill_blast_suffix" + randomNum.ToString());
        }
    }
}
