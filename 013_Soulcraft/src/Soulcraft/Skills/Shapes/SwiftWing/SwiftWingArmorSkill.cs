/*
 * Detonates a mark left by the caster's movement skill, dealing damage, a 2-second stun and a big
 * knockback to each eligible unit within AoERange of the detonation point. Tick keeps looking up
 * the mark from the skill in slot 2 of the caster's skill system until it gets one, and
 * LoadResources clears that flag so the lookup runs again. While the mark has no Caster, the skill
 * shows its alternative material and detonates at the mark's position. Detonating sets the mark's
 * Caster, so later activations center on the caster and use the base material.
 */
using Soulcraft.Entities;
using Soulcraft.Entities.Environment.LifeTimeEntities;
using Soulcraft.Entities.Units;
using Soulcraft.Entities.Units.Enemies;
using Soulcraft.Equipment;
using Soulcraft.Helpers;
using Soulcraft.Engine;
using Soulcraft.AttributeModifiers.SpellBuffs;
using Soulcraft.Effects;
using Delta.Utilities.Xml;
using Delta.Utilities.Datatypes;
using Delta.Rendering.Cameras;
using Delta.Rendering.Effects;
using Delta.InputSystem;
using Soulcraft.Entities.Projectiles;

namespace Soulcraft.Skills.Shapes.SwiftWing
{
	public class SwiftWingArmorSkill : ActiveSkill
	{
		#region Constants

		private const string AlternativeMaterialNameProperty = "AlternativeMaterialName";

		#endregion

		#region Fields

		private PositionMarkEntity mark;
		/// <summary>
		/// Set once the mark reference has been obtained, so Tick stops querying the movement skill
		/// every frame.
		/// </summary>
		private bool markPrepared;
		private string alternativeMaterialName;

		#endregion

		#region Properties
		/// <summary>
		/// Uses the alternative material while the mark exists and has no Caster, which is exactly
		/// when DetonateMark would still center on the mark.
		/// </summary>
		public override string MaterialName
		{
			get
			{
				if( ( mark != null ) && ( mark.Caster == null ) )
				{
					return alternativeMaterialName;
				}
				else
				{
					return base.MaterialName;
				}
			}
			protected set { base.MaterialName = value; }
		}

		#endregion
		#region Init

		public SwiftWingArmorSkill()
			: this( null )
		{ }

		public SwiftWingArmorSkill(BaseUnit setCaster)
			: base( BaseSkill.TrackingType.Armor, "SwiftWingArmorSkill", setCaster, EquipmentType.Armor, UnitRace.Angel )
		{
			AnimationName = "LeftHandThrow";

			// Takes the alternative material name from the default object registered for this type
			// name; without one the field stays null.
			var defaultValues = GameplayValues.GetDefaultValueObject( GetType().Name ) as SwiftWingArmorSkill;
			if( defaultValues != null )
			{
				alternativeMaterialName = defaultValues.alternativeMaterialName;
			}
		}

		#endregion

		#region Logic

		public override void Tick()
		{
			if( ( !markPrepared ) && ( Caster != null ) && ( Caster.ParentLevel != null ) && ( Caster.SkillSystem != null ) )
			{
				var movementSkill = Caster.SkillSystem.Skills[2] as SwiftWingMovementSkill;
				if( movementSkill != null )
				{
					mark = movementSkill.GetMarkEntity();

					if( mark != null )
					{
						markPrepared = true;
					}
				}
			}

			base.Tick();
		}

		public override bool Activate(Vector position, bool direct)
		{
			// The requested position is not used; the base activation always gets the caster's
			// position.
			if( base.Activate( Caster.Position, direct ) == true )
			{
				DetonateMark();
				return true;
			}

			return false;
		}

		private void DetonateMark()
		{
			Vector markPosition = Caster.Position;
			// The mark is claimed by setting its Caster, so only an unclaimed mark moves the
			// blast; otherwise the blast centers on the caster.
			if( ( mark != null ) && ( mark.Caster == null ) )
			{
				markPosition = mark.Position;
				mark.Caster = Caster;
			}

			Caster.ParentLevel.ForEachEntity2D( ( BaseEntity entity ) =>
			{
				var entityUnit = entity as BaseUnit;
				// Hits units other than the caster on another team; neutral units are hit only if
				// they accept friendly fire.
				if( ( entityUnit != null ) && ( entityUnit != Caster ) && ( entityUnit.Team != Caster.Team ) && ( entityUnit.RecieveFriendlyFire || ( entityUnit.Team != UnitTeam.Neutral ) ) )
				{
					entityUnit.TakeDamage( Caster, new Engine.Damage( Caster.Level, Damage, this, ArmorModifiers, DamageType.Magical ), true );

					StunningBuff stunBuff = new StunningBuff( Caster, 2.0f, "Stun" );
					stunBuff.Activate( entityUnit );

					SkillHelper.ApplyBigKnockback( Caster, entityUnit, true, false, markPosition, false );
				}

				return true;
			}, markPosition, AoERange );

			Sound.Play( SoundActivateName );
			EditorEffect.Activate( EffectName, markPosition );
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
			// Preloads the detonation effect with a count of 6.
			data.AddEffect( EffectName, 6 );
		}

		public override void LoadFromXml(XmlNode node, XmlInfo info)
		{
			base.LoadFromXml( node, info );

			// The alternative material is read only in static mode, while SaveToXml writes it in
			// every mode.
			if( info.Mode == LoadSaveMode.StaticMode )
			{
				alternativeMaterialName = node.GetAttribute( AlternativeMaterialNameProperty, false );
			}
		}

		public override XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
		{
			XmlNode node = base.SaveToXml( parentNode, info );

			node.AddAttribute( AlternativeMaterialNameProperty, alternativeMaterialName );

			return node;
		}

		#endregion
	}
}
