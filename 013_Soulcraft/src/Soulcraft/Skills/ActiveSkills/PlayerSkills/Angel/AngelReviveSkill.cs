/*
 * Angel revive skill. Activating it roots the caster and makes it invincible. After the casting
 * delay it plays an effect once, then stuns and knocks back every opposing unit within AoERange of
 * the caster. Activate arms the countdown and saves the caster's move speed. Tick counts down and
 * fires the blast while the skill is active, and writes the saved speed back on ticks when it is
 * not.
 */
using BralaVan;
using Soulcraft.AttributeModifiers.SpellBuffs;
using Soulcraft.Controller;
using Soulcraft.Effects;
using Soulcraft.Entities;
using Soulcraft.Entities.Units;
using Soulcraft.Level;
using Soulcraft.Equipment;
using Soulcraft.Helpers;
using Soulcraft.Skills;
using Delta.Utilities.Datatypes;
using Soulcraft.Engine;
using Delta.Rendering;
using Soulcraft.Skills.ActiveSkills.PlayerSkills.Angel;
using Delta.UserInterface.I18n;

namespace Soulcraft.Skills.ActiveSkills.PlayerSkills.Angel
{
    public class AngelReviveSkill : ActiveSkill
    {
        #region Properties

        /// <summary>
        /// Seconds left before the blast; Activate sets it from CastingDelay and Tick lowers it by
        /// Time.Delta.
        /// </summary>
        public float PushBackDelay { get; private set; }

        #endregion

        #region Fields

        Vector revivePosition;
        /// <summary>
        /// Makes the blast run only once per activation; Activate clears it.
        /// </summary>
        private bool ignited;

        /// <summary>
        /// Move speed saved before Activate sets it to zero, so Tick can hand it back once the
        /// skill is no longer active.
        /// </summary>
        private float casterRawMoveSpeed;
        #endregion


        #region Constructors

        public AngelReviveSkill()
            : this(null)
        {
        }

        public AngelReviveSkill(BaseUnit setCaster)
            : base(BaseSkill.TrackingType.AngleRevive, "Revive", setCaster, EquipmentType.Invalid, UnitRace.Angel)
        {
            AnimationName = "Revive";
        }

        #endregion

        #region Methods

        public override void ActivateEffect()
        {
            base.ActivateEffect();
            // Invincibility lasts for the skill's Duration, which is the same length the stun
            // uses.
            var ib = new InvincibleBuff(Caster, Duration);
            ib.Activate(Caster.Unit);
            if (Caster.Model != null)
            {
                Caster.Model.PlayAnimation(AnimationName);
            }
        }

        public override bool Activate(Vector position, bool direct)
        {
            if (base.Activate(position, direct))
            {
                revivePosition = position;
                PushBackDelay = CastingDelay;
                casterRawMoveSpeed = Caster.Unit.RawMoveSpeed;
                Caster.Unit.RawMoveSpeed = 0;
                ignited = false;
                return true;
            }
            return false;
        }

        public override void Tick()
        {
            base.Tick();
            if (IsActive)
            {
                PushBackDelay -= Time.Delta;
                // Example: a CastingDelay of 0.5 at 60 ticks per second reaches zero after about
                // 30 ticks; ignited then keeps later ticks from repeating the blast.
                if (PushBackDelay <= 0 && !ignited)
                {
                    EditorEffect.Activate(EffectName, (Caster.Position + SoulcraftLevel.EffectOffsetFromGround));
                    Caster.ParentLevel.ForEachEntity2D((entity) =>
                        {
                            BaseUnit unit = entity as BaseUnit;

                            if (unit != null && unit != Caster && unit.Team != Caster.Team)
                            {
                                // Opposing player-team units are hit only if they accept friendly
                                // fire; units on any other opposing team are always hit.
                                if (unit.RecieveFriendlyFire || unit.Team != UnitTeam.Player)
                                {
                                    var stunningBuff = new StunningBuff(Caster, Duration, "Stun");

                                    stunningBuff.Activate(unit);
                                    SkillHelper.ApplyBigKnockback(Caster, unit, true, true, Caster.Position, false);

                                }
                            }

                            // Returning true keeps the scan going over every entity in range.
                            return true;
                        }, Caster.Position, AoERange);
                    ignited = true;
                }
            }
            else
            {
                Caster.Unit.RawMoveSpeed = casterRawMoveSpeed;
            }
        }

        public override string GetNameSuffix()
        {
            int index = RandomHelper.RandomInt(1, 5);
            return Localization.Get("skill_revive_prefix" + index, new string[0]);
        }

        public override string GetNamePrefix()
        {
            int index = RandomHelper.RandomInt(1, 5);
            return Localization.Get("skill_revive_suffix" + index, new string[0]);
        }

        #endregion

    }
}
