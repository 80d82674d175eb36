/*
 * Dashes the caster forward along its facing for Duration through a DashForwardBuff, non-solid and
 * under a damage reduction buff. During the dash it repeatedly damages, knocks back and interrupts
 * eligible units within AoERange. Activate also places a position mark two units ahead of the
 * start. GetPreloadData creates the mark, Tick adds it to the level once the caster is in one (for
 * an enemy, only after it leaves Idle), and GetMarkEntity hands it out. Activate relies on
 * GetPreloadData having run first, since it moves the mark without a null check.
 */
using Soulcraft.Entities;
using Soulcraft.Entities.Environment.LifeTimeEntities;
using Soulcraft.Entities.Units;
using Soulcraft.Entities.Units.Enemies;
using Soulcraft.Helpers;
using Soulcraft.Engine;
using Soulcraft.AttributeModifiers.SpellBuffs;
using Soulcraft.Effects;
using BralaVan;
using Delta.Utilities.Xml;
using Delta.Utilities.Datatypes;
using Delta.Rendering.Cameras;
using Delta.Rendering.Effects;
using Delta.InputSystem;


namespace Soulcraft.Skills.Shapes.SwiftWing
{
	public class SwiftWingMovementSkill : MovementSkill
	{
		#region Fields

		private EditorEffect effect;
		/// <summary>
		/// Shared with the armor skill, which reads it through GetMarkEntity.
		/// </summary>
		private PositionMarkEntity mark;
		/// <summary>
		/// Facing frozen at activation; Tick reapplies it each frame while active, keeping the dash
		/// straight.
		/// </summary>
		private Vector dashDirection;
		/// <summary>
		/// Set once the mark has been added to the level; reset by LoadResources.
		/// </summary>
		private bool markPrepared;

		#endregion

		#region Init

		public SwiftWingMovementSkill()
			: this( null )
		{ }

		public SwiftWingMovementSkill(BaseUnit setCaster)
			: base( BaseSkill.TrackingType.Movement, "SwiftWingMovementSkill", setCaster, UnitRace.Angel )
		{
			AnimationName = "DevineCharge";
			effect = null;
		}

		#endregion

		#region Logic
		public override void ActivateEffect()
		{
			base.ActivateEffect();
			effect = EditorEffect.Activate( EffectName, Caster.Position );
		}

		public override void Tick()
		{
			if( ( !markPrepared ) && ( Caster != null ) && ( Caster.ParentLevel != null ) && ( mark != null ) )
			{
				var enemyUnit = Caster as BaseEnemy;
				if( enemyUnit != null )
				{
					// An idle enemy keeps its mark out of the level until its AI state changes.
					if( enemyUnit.AIState != UnitAIStates.Idle )
					{
						Caster.ParentLevel.Add( mark );
						markPrepared = true;
					}
				}
				else
				{
					Caster.ParentLevel.Add( mark );
					markPrepared = true;
				}
			}

			base.Tick();

			if( IsActive == true )
			{
				Vector direction = dashDirection;
				Caster.Unit.Direction = direction;

				if( effect != null )
				{
					// The effect follows the caster one unit above it and counter-rotates with its
					// orientation.
					effect.Effect.Position = Caster.Position + Vector.UnitZ;
					effect.Effect.Rotation = -Caster.Orientation;
				}

				// Damage pulses come every Duration * MediumShake, and each pulse deals Damage *
				// LightShake instead of the full amount.
				if( Time.CheckEvery( Duration * MediumShake ) )
				{
					bool playHitSound = false;
					Damage dmg = new Damage( Caster.Level, Damage * LightShake, this, ArmorModifiers, DamageType.Magical );

					Caster.ParentLevel.ForEachEntity2D( ( BaseEntity entity ) =>
					{
						var entityUnit = entity as BaseUnit;
						if( ( entityUnit != null ) && ( entityUnit != Caster ) && ( entityUnit.Team != Caster.Team ) && ( entityUnit.RecieveFriendlyFire || ( entityUnit.Team != UnitTeam.Neutral ) ) )
						{
							entityUnit.TakeDamage( Caster, dmg, true );

							SkillHelper.ApplySmallKnockback( Caster, entityUnit, true, false, Caster.Position, false );

							InteruptionBuff interuptionBuff = new InteruptionBuff( Caster, 0.5f, "", true );
							interuptionBuff.Activate( entityUnit );
							// The hit sound plays once per pulse, not once per unit hit.
							playHitSound = true;
						}

						return true;
					}, Caster.Position, AoERange );

					if( playHitSound )
					{
						Sound.Play( SoundHitName );
					}
				}
			}
		}

		public override bool Activate(Vector position, bool direct)
		{
			if( base.Activate( Caster.Position, direct ) == true )
			{
				dashDirection = Caster.Unit.Direction;
				dashDirection.Normalize();

				// Example: a facing of (3, 4, 0) normalizes to (0.6, 0.8, 0), so the mark lands at
				// caster + (1.2, 1.6, 0).
				mark.SetPosition( Caster.Position + dashDirection * 2 );

				Caster.Unit.Direction = dashDirection;

				DashForwardBuff dashBuff = new DashForwardBuff( Caster.Unit, Duration, 17.0f );
				dashBuff.Activate( Caster.Unit );

				DamageReductionBuff damageReductionBuff = new DamageReductionBuff( Caster, Duration, 0.9f, "" );
				damageReductionBuff.Activate( Caster.Unit );

				// Non-solid for the dash; Deactivate turns solidity back on.
				Caster.Unit.IsSolid = false;

				return true;
			}

			return false;
		}

		public override bool Deactivate()
		{
			if( base.Deactivate() == true )
			{
				Caster.Unit.IsSolid = true;
				return true;
			}

			return false;
		}

		public override void LoadResources()
		{
			base.LoadResources();
			markPrepared = false;
		}

		#endregion

		#region Save & Load

		public override void GetPreloadData(PreloadData data)
		{
			base.GetPreloadData( data );
			data.AddEffect( EffectName, 1 );
			if( mark == null )
			{
				// Created lazily with the caster and two effect names; the mark then adds its own
				// preload data.
				mark = new PositionMarkEntity( Caster, Caster.Position, "SwiftWingArmorCasterEffect", "SwiftWingArmorMarkerEffect" );
			}
			mark.GetPreloadData( data );
		}

		#endregion

		public PositionMarkEntity GetMarkEntity()
		{
			return mark;
		}
	}
}
