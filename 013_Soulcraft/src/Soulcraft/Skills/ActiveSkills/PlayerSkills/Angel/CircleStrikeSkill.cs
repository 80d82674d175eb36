/*
 * Implements the "Sweeping Wind" Angel weapon skill, which damages every other unit within
 * AoERange of the caster. Activate first lets the base class validate the cast. It then spawns the
 * effect at the caster and, when HD physics is on, an explosion impulse. The damage itself is
 * dealt later in Tick, once the inherited executeCast flag is set while the skill is active. That
 * flag is then cleared, so each cast damages only once. Name prefixes and suffixes come from
 * randomly numbered localization keys.
 */
#region Using Statements

using Delta.Scenes.BaseUI;
using Delta.PhysicsEngine;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Delta.Rendering.Basics.Materials;
using Delta.Rendering.Cameras;
using Delta.ContentSystem;
using Soulcraft.I18n;
using Soulcraft.Level;
using Soulcraft.Engine;
using Soulcraft.Entities;
using Soulcraft.Effects;
using Soulcraft.Entities.Units;
using Soulcraft.Equipment;
#endregion

namespace Soulcraft.Skills.ActiveSkills.PlayerSkills.Angel
{
	public class CircleStrikeSkill : ActiveSkill
	{
        public CircleStrikeSkill() : this(null) { }
        public CircleStrikeSkill( BaseUnit setCaster ) :
            base( "Sweeping Wind", setCaster, EquipmentType.Weapon, UnitRace.Angel )
        {
            this.AnimationName = "CircleStrike";
            this.UIMaterialName = "SkillCirlceStrike";
        }

        public override bool Activate( Vector position )
        {
            // The caster's own position is passed instead of the argument, so the strike is always
            // centered on the caster whatever point was requested.
            if( base.Activate( this.Caster.Position ) )
            {
                EditorEffect.Activate(this.EffectName, Caster.Position + Soulcraft.Level.SoulcraftLevel.EffectOffsetFromGround);
				
				if(Setup.HdPhysics)
					Physics.ApplyExplosion(Caster.Position, 20);
				
				return true;
            }
            return false;
        }

        public override void Tick()
        {
            base.Tick();

            if (IsActive && executeCast)
            {
                // Records whether at least one unit was hit, so the hit sound and light shake play
                // once per strike rather than once per unit.
                bool playHitSound = false;

                Caster.ParentLevel.ForEachEntity2D((BaseEntity entity) =>
                {
                    var unit = entity as BaseUnit;

                    if (unit != null && unit != Caster )
                    {
                        unit.TakeDamage(this.Caster, new Damage(this.Level, this.Damage, this, this.ArmorModifiers, DamageType.Physical));
                        playHitSound = true;
                    }

                    return true;
                }, Caster.Position, this.AoERange);

                if (playHitSound)
                {
                    Sound.Play(this.SoundHitName);
                    SoulcraftLevel.AddShake(1, LightShake, 2);
                }

                executeCast = false;
            }
        }

        public override string GetNamePrefix()
        {
            // A random number between 1 and 5 from RandomHelper is appended to the key, so 3 gives
            // "skill_circlestrike_prefix3".
            int type = RandomHelper.RandomInt(1, 5);
            return Language.Get("skill_circlestrike_prefix" + type);
        }

        public override string GetNameSuffix()
        {
            int type = RandomHelper.RandomInt(1, 5);
            return Language.Get("skill_circlestrike_suffix" + type);
        }
    }
}
