/*
 * Makes a boss charge forward while damaging and knocking back the units it passes. Activate uses
 * the caster's own position, gives the caster a damage reduction buff for the skill's Duration and
 * makes it non-solid. While the skill is active, Tick moves the caster along its facing at 2.3
 * times its move speed and keeps the effect on it. At intervals of Duration times LightShake, Tick
 * hits units of other teams within AoERange. Deactivate restores solidity and ends the effect only
 * when the base deactivation succeeds.
 */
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
using Soulcraft.AttributeModifiers.SpellBuffs;
using Soulcraft.Effects;
using Soulcraft.Entities.Environment.LifeTimeEntities;
using RandomHelper = Delta.Utilities.Helpers.RandomHelper;

namespace Soulcraft.Skills.ActiveSkills.EnemySkills.Demon
{
    public class BossDivineChargeSkill : ActiveSkill
    {
        private EditorEffect effect;

        public BossDivineChargeSkill()
            : this(null)
        {

        }

        public BossDivineChargeSkill(BaseUnit setCaster)
            : base(TrackingType.DivineCharge, "Divine Charge", setCaster, EquipmentType.Boots, UnitRace.None)
        {
            AnimationName = "DevineCharge";
            effect = null;
        }

        public override void ActivateEffect()
        {
            base.ActivateEffect();

            effect = EditorEffect.Activate(EffectName, Caster.Position);
        }

        public override bool Activate(Vector position, bool direct)
        {
            if (base.Activate(Caster.Position, direct))
            {
                // The buff is created fresh on each activation and lasts for the skill's Duration.
                DamageReductionBuff buff = new DamageReductionBuff(Caster, this.Duration, 0.90f, "");
                buff.Activate(Caster.Unit);

                // Solidity is turned off for the charge and set back to true only by a successful
                // Deactivate.
                Caster.Unit.IsSolid = false;

                return true;
            }

            return false;
        }

        public override void Tick()
        {
            base.Tick();

            if (IsActive)
            {
                // Example: with a move speed of 4 and a 0.02 s frame, the caster advances 2.3 × 4
                // × 0.02 = 0.184 units.
                Caster.Position += Caster.Direction * (2.3f * Caster.MoveSpeed * Time.Delta);

                if (effect != null)
                {
                    effect.Effect.Position = Caster.Position + Vector.UnitZ;
                    effect.Effect.Rotation = -Caster.Orientation;
                }

                if (Time.CheckEvery(Duration * LightShake))
                {
                    bool playHitSound = false;

                    // Damage is scaled by the interval so that the per-second rate stays at
                    // Damage: with Duration 2 and LightShake 0.1, ticks come every 0.2 s and each
                    // deals 0.2 × Damage.
                    Damage dmg = new Damage(Caster.Level, Damage * Duration * LightShake, this, ArmorModifiers, DamageType.Magical);
                    Caster.ParentLevel.ForEachEntity2D(delegate(BaseEntity entity)
                    {
                        BaseUnit unit = entity as BaseUnit;

                        if (unit != null && unit != Caster)
                        {
                            if (unit.Team != Caster.Team)
                            {
                                if (unit.RecieveFriendlyFire || unit.Team != UnitTeam.Neutral)
                                {
                                    unit.TakeDamage(Caster, dmg, true);
                                    SkillHelper.ApplySmallKnockback(Caster, unit, true, true, Caster.Position, false);
                                    playHitSound = true;
                                }
                            }
                        }

                        return true;
                    }, Caster.Position, AoERange);

                    // Played once per tick when at least one unit was hit.
                    if (playHitSound)
                    {
                        Sound.Play(SoundHitName);
                    }
                }
            }
        }

        public override bool Deactivate()
        {
            if (base.Deactivate())
            {
                Caster.Unit.IsSolid = true;

                if (effect != null)
                {
                    effect.Deactivate();
                }

                return true;
            }

            return false;
        }

        public override string GetNamePrefix()
        {
            int randomNum = RandomHelper.RandomInt(1, 5);
            return Localization.Get("skill_devinecharge_prefix" + randomNum.ToString());
        }

        public override string GetNameSuffix()
        {
            int randomNum = RandomHelper.RandomInt(1, 5);
            return Localization.Get("skill_devinecharge_suffix" + randomNum.ToString());
        }
    }
}
