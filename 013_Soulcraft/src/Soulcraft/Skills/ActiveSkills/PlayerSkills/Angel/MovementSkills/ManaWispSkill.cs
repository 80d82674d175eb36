/*
 * Shrinks the caster into a hidden, non-solid wisp that regains energy while the skill lasts.
 * Activate applies a damage reduction buff, raises tenacity, hides the weapon, records the X scale
 * and resets the timer. Tick runs the shrink, hidden and grow phases based on elapsed time and
 * restores a share of maximum energy every 0.25 s. Deactivate reverses each of those changes. No
 * other units are affected.
 */
using BralaVan;
using Delta.PhysicsEngine;
using Delta.UserInterface.I18n;
using Delta.Utilities;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Soulcraft.AttributeModifiers.SpellBuffs;
using Soulcraft.Effects;
using Soulcraft.Engine;
using Soulcraft.Entities;
using Soulcraft.Entities.Units;
using Soulcraft.Entities.Units.Player;
using Soulcraft.Equipment;
using Soulcraft.Level;

namespace Soulcraft.Skills.ActiveSkills.PlayerSkills.Angel.MovementSkills
{
    public class ManaWispSkill : ActiveSkill
    {
        EditorEffect effect;

        float defaultScale;
        float activeTime;

        private HideModelBuff hideModelBuff;

        public ManaWispSkill() : this(null)
        {
        }

        public ManaWispSkill(BaseUnit setCaster) : base(TrackingType.ManaWisp, "Mana Wisp", setCaster, EquipmentType.Boots, UnitRace.Angel)
        {
            hideModelBuff = new HideModelBuff(setCaster, Duration);
        }

        public override void Tick()
        {
            base.Tick();

            if (IsActive)
            {
                activeTime += Time.Delta;
                // The first 0.25 s shrink the caster at 4 times its current size per second, and
                // the last 0.25 s of Duration show the model and grow it back. In between the
                // model stays hidden.
                if (activeTime < 0.25f)
                {
                    Caster.Scale -= Caster.Scale * 4.0f * Time.Delta;
                }
                else if (Duration - activeTime < 0.25f)
                {
                    hideModelBuff.Deactivate();
                    Caster.Scale += Caster.Scale * 4.0f * Time.Delta;
                }
                else
                {
                    hideModelBuff.Activate(Caster.Unit);
                }

                if (effect != null)
                {
                    effect.Effect.Position = Caster.Position + new Vector(0, 0, 1.5f);
                }

                float aoeDelta = 0.25f;
                if (Time.CheckEvery(aoeDelta))
                {
                    // Restoring 2.5% of maximum energy per 0.25 s pulse gives 10% per second; with
                    // MaxEnergy 200 each pulse adds 5.
                    var energyGain = 0.025f * Caster.MaxEnergy;
                    Caster.IncreaseEnergy(energyGain);
                }
            }
        }

        public override void ActivateEffect()
        {
            base.ActivateEffect();
            effect = EditorEffect.Activate(EffectName, Caster.Position + new Vector(0, 0, 1.5f));
        }

        public override bool Activate(Vector targetPosition, bool direct)
        {
            // The requested position is ignored and activation is centred on the caster.
            if (base.Activate(Caster.Position, direct))
            {
                var dmgReduction = new DamageReductionBuff(Caster, Duration, 0.9f, "");
                dmgReduction.Activate(Caster.Unit);

                // Tenacity rises by 0.5 here and falls by the same amount in Deactivate; the two
                // must stay matched.
                Caster.Unit.Tenacity += 0.5f;
                Caster.Unit.IsSolid = false;
                (Caster as BasePlayer).ShowWeapon = false;

                defaultScale = Caster.Scale.X;

                activeTime = 0;

                return true;
            }
            return false;
        }

        public override bool Deactivate()
        {
            if (base.Deactivate())
            {
                if (effect != null)
                {
                    effect.Deactivate();
                }

                Caster.Unit.Tenacity -= 0.5f;
                Caster.Unit.IsSolid = true;
                hideModelBuff.Deactivate();
                // The scale is reset explicitly because the compounded grow phase does not land
                // exactly on the starting size.
                Caster.Scale = new Vector(defaultScale, defaultScale, defaultScale);
                (Caster as BasePlayer).ShowWeapon = true;
                return true;
            }
            return false;
        }

        public override string GetNamePrefix()
        {
            int value = RandomHelper.RandomInt(1, 5);
            // Each call draws a new random number, so the prefix and suffix need not share one.
            return Localization.Get("skill_manawisp_prefix" + value);
        }

        public override string GetNameSuffix()
        {
            int value = RandomHelper.RandomInt(1, 5);
            return Localization.Get("skill_manawisp_suffix" + value);
        }
    }
}
