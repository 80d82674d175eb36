/*
 * Implements the "Sword of Damocles" Angel amulet skill, which strikes a single unit with magical
 * damage. Activate first lets the base class validate the cast. It then scans entities within
 * AoERange of the target position and keeps the living non-caster unit nearest to that point. That
 * unit is damaged at once, with the effect and hit sound at its position. With no candidate, the
 * effect plays at the target point instead. An explosion impulse (HD physics only) and a medium
 * shake follow either way.
 */
#region Using Statements
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Delta.PhysicsEngine;

using Soulcraft.I18n;
using Soulcraft.Level;
using Soulcraft.Engine;
using Soulcraft.Effects;
using Soulcraft.Entities;
using Soulcraft.Entities.Units;
using Soulcraft.Equipment;
#endregion

namespace Soulcraft.Skills.ActiveSkills.PlayerSkills.Angel
{
	public class SwordOfDamoclesSkill : ActiveSkill
	{
		public SwordOfDamoclesSkill() : this( null ) { }
        public SwordOfDamoclesSkill( BaseUnit setCaster ) :
            base( "Sword of Damocles", setCaster, EquipmentType.Amulet, UnitRace.Angel )
        {
            this.AnimationName = "";
            this.UIMaterialName = "SkillSwordOfDamocles";
        }

        public override bool Activate( Vector position )
        {
            if( base.Activate( position ) )
            {
                BaseUnit selectedUnit = null;
                // Only read once selectedUnit is set, so its starting value of 0 never wins a
                // comparison.
                float currentSquaredDistance = 0;
                // Searches around the target position, not the caster; the caster and dead units
                // are excluded, so any other living unit may be chosen.
                this.Caster.ParentLevel.ForEachEntity2D( ( BaseEntity entity ) =>
                {
                    var unit = entity as BaseUnit;
                    if( unit != null && unit != Caster && !unit.IsDead )
                    {
                        // Squared distances order units the same as real distances without a
                        // square root: units 3 and 4 away give 9 and 16, so the one at 3 is kept.
                        // The strict comparison means ties keep the first unit visited.
                        float squaredDistance = ( unit.Position - position ).LengthSquared;
                        if( selectedUnit == null || squaredDistance < currentSquaredDistance )
                        {
                            currentSquaredDistance = squaredDistance;
                            selectedUnit = unit;
                        }
                    }

                    return true;
                }, position, this.AoERange );

                if( selectedUnit != null )
                {
                    EditorEffect.Activate( this.EffectName, selectedUnit.Position + SoulcraftLevel.EffectOffsetFromGround );
                    selectedUnit.TakeDamage( this.Caster, new Damage( this.Level, this.Damage, this, this.ArmorModifiers, DamageType.Magical ) );
					Sound.Play( this.SoundHitName );
                }
                else
                    EditorEffect.Activate( this.EffectName, position + SoulcraftLevel.EffectOffsetFromGround );
                
                // Explosion and shake are centered on the target position, not on the chosen unit,
                // and run whether or not anything was hit.
                if(Setup.HdPhysics)
                    Physics.ApplyExplosion( position, 50 );

                SoulcraftLevel.AddShake( 1, MediumShake, 2 );

                return true;
            }
            return false;
        }

        public override string GetNamePrefix()
        {
            int type = RandomHelper.RandomInt( 1, 5 );
            return Language.Get( "skill_swordofdamocles_prefix" + type );
        }

        public override string GetNameSuffix()
        {
            int type = RandomHelper.RandomInt( 1, 5 );
            return Language.Get( "skill_swordofdamocles_suffix" + type );
        }
	}
}
