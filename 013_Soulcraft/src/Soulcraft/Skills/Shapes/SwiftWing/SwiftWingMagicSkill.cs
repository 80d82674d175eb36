/*
 * Throws the caster's weapon model as a spinning, multi-target projectile toward the auto-aim
 * target, or along the facing when there is none. While the skill is active, Tick turns the caster
 * toward that target. When the caster is within about 1.41 units of it, the target takes magical
 * damage, a 2-second stun and a big knockback. Every other eligible living unit within AoERange is
 * knocked back and interrupted for 0.7 seconds. dashTarget links Activate and Tick and is cleared
 * after the hit, so the hit lands once per activation; Deactivate makes the caster solid again.
 */
using Soulcraft.Entities;
using Soulcraft.Entities.Environment.LifeTimeEntities;
using Soulcraft.Entities.Units;
using Soulcraft.Entities.Units.Enemies;
using Soulcraft.Helpers;
using Soulcraft.Engine;
using Soulcraft.AttributeModifiers.SpellBuffs;
using Soulcraft.Effects;
using Delta.Utilities.Xml;
using Delta.Utilities.Datatypes;
using Soulcraft.Entities.Projectiles;
using Soulcraft.Level;

namespace Soulcraft.Skills.Shapes.SwiftWing
{
	public class SwiftWingMagicSkill : MagicSkill
	{
		#region Constants

		private const string AlternativeEffectNameProperty = "AlternativeEffectName";

		#endregion
		#region Fields

		private EditorEffect effect;

		#endregion
		#region Fields

		/// <summary>
		/// Auto-aim target captured at activation; null when there was none or after the
		/// close-range hit.
		/// </summary>
		private BaseUnit dashTarget;

		#endregion

		#region Properties

		public string AlternativeEffectName { get; private set; }

		#endregion
		#region Init

		public SwiftWingMagicSkill()
			: this( null )
		{ }

		public SwiftWingMagicSkill(BaseUnit setCaster)
			: base( BaseSkill.TrackingType.Magic, "SwiftWingMagicSkill", setCaster, UnitRace.Angel )
		{
			AnimationName = "AttackE3";
			effect = null;
		}

		#endregion

		#region Logic

		public override bool Activate(Vector targetPosition, bool direct)
		{
			// The passed target position is not used; the base activation gets the caster's
			// position.
			if( base.Activate( Caster.Position, direct ) == true )
			{
				Vector dir = Caster.Direction;
				dashTarget = null;
				if( Caster.Unit.AutoAimTarget != null )
				{
					dashTarget = Caster.Unit.AutoAimTarget;
					// The aim is the normalized vector from caster to target, e.g. a target 3 to
					// the right and 4 ahead gives direction (0.6, 0.8).
					dir = Caster.Unit.AutoAimTarget.Position - Caster.Unit.Position;
				}
				dir.Normalize();
				// Spawned one unit above the caster; the projectile deals physical damage, while
				// the close-range hit in Tick deals magical damage.
				PlayerModelProjectile proj = new PlayerModelProjectile( Caster, Caster.Position + Vector.UnitZ, dir, ProjectileSpeed, AoERange,
																		new Engine.Damage( Caster.Level, Damage, this, ArmorModifiers, Entities.Units.DamageType.Physical ), 0.7f,
																		EffectName, AlternativeEffectName, ( (BaseUnit)Caster ).WeaponItem.Model, false );
				proj.HitSoundName = SoundHitName;
				// The projectile does not return, rotates by RotationAmount in flight and may hit
				// more than one unit.
				proj.Return = false;
				proj.Rotate = true;
				proj.RotationAmount = new Vector( 0.0f, 70.0f, 0.0f );
				proj.IsSingleTarget = false;
				proj.HitSoundName = SoundHitName;
				proj.Orientation -= new Vector( 0.0f, 90.0f, 90.0f );

				Caster.ParentLevel.Add( proj );

				return true;
			}

			return false;
		}

		public override void Tick()
		{
			base.Tick();

			if( IsActive == true )
			{
				Vector direction = Caster.Direction;
				// Only a living target turns the caster; for a dead one the current facing is
				// kept.
				if( ( dashTarget != null ) && ( !dashTarget.IsDead ) )
				{
					direction = dashTarget.Position - Caster.Position;
					direction.Normalize();
					Caster.Unit.Direction = direction;
				}

				if( dashTarget != null)
				{
					// LengthSquared avoids a square root: a bound of 2 squared units is a distance
					// of about 1.41, so a target 1 ahead and 1 to the side (1 + 1 = 2) still
					// counts.
					if( ( dashTarget.Position - Caster.Position ).LengthSquared <= 2.0f )
					{
						dashTarget.TakeDamage( Caster, new Engine.Damage( Caster.Level, Damage, this, ArmorModifiers, Entities.Units.DamageType.Magical ), true );
						Caster.Unit.IsSolid = true;
						StunningBuff stunBuff = new StunningBuff( Caster, 2.0f, "Stun" );
						stunBuff.Activate( dashTarget );

						SkillHelper.ApplyBigKnockback( Caster, dashTarget, true, false, Caster.Position, false );

						SoulcraftLevel level = Caster.ParentLevel;
						level.ForEachEntity2D( ( BaseEntity entity ) =>
						{
							var entityUnit = entity as BaseUnit;
							// The dash target is excluded because it already got damage, stun and
							// knockback above; dead units are skipped too.
							if( ( entityUnit != null ) && ( entityUnit != Caster ) && ( entityUnit != dashTarget ) && ( !entityUnit.IsDead ) && ( entityUnit.Team != Caster.Team ) && ( entityUnit.RecieveFriendlyFire || ( entityUnit.Team != UnitTeam.Neutral ) ) )
							{
								SkillHelper.ApplyBigKnockback( Caster, entityUnit, true, false, Caster.Position, false );

								InteruptionBuff interuptionBuff = new InteruptionBuff( Caster, 0.7f, "", true );
								interuptionBuff.Activate( entityUnit );
							}

							return true;
						}, Caster.Position, AoERange );

						// Clearing the target keeps the close-range hit from repeating on later
						// ticks of the same activation.
						dashTarget = null;
					}
				}
			}
		}

		public override bool Deactivate()
		{
			if( base.Deactivate() == true )
			{
				// Makes the caster solid again whenever the base deactivation succeeds.
				Caster.Unit.IsSolid = true;
				return true;
			}

			return false;
		}

		public override void LoadResources()
		{
			base.LoadResources();
		}

		#endregion

		#region Save & Load

		public override void GetPreloadData(PreloadData data)
		{
			base.GetPreloadData( data );

			// Falls back to a fixed impact effect name when XML supplied none, so both the preload
			// and the projectile get a name.
			if( AlternativeEffectName == null )
			{
				AlternativeEffectName = "SwiftWingWeaponThrowImpact";
			}
			data.AddEffect( AlternativeEffectName, 1 );
		}

		public override void LoadFromXml(XmlNode node, XmlInfo info)
		{
			base.LoadFromXml( node, info );

			AlternativeEffectName = node.GetAttribute( AlternativeEffectNameProperty );
		}

		public override XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
		{
			XmlNode node = base.SaveToXml( parentNode, info );

			node.AddAttribute( AlternativeEffectNameProperty, AlternativeEffectName );

			return node;
		}

		#endregion
	}
}
