/*
 * Boss skill that throws the caster's weapon model as a spinning, returning boomerang projectile.
 * Activate runs the base activation at the caster's own position, picks an enemy through the
 * caster's auto-aim and turns the caster toward it. It then starts the AttackAnimationDamageDelay
 * countdown from CastingDelay. Tick keeps the caster's attack data aimed at the target while
 * active and, on ticks after the casting delay has run out but before the countdown ends, adds the
 * projectile to the level. The damage radius comes from the static XML values and is copied from
 * the default object of this type.
 */
using Delta.Utilities.Datatypes;
using Soulcraft.AttributeModifiers.SpellBuffs;
using Soulcraft.Controller;
using Soulcraft.Effects;
using Soulcraft.Engine;
using Soulcraft.Entities.Environment.LifeTimeEntities;
using Soulcraft.Entities.Projectiles;
using Soulcraft.Entities.Units;
using Soulcraft.Entities.Units.Player;
using Soulcraft.Helpers;
using Soulcraft.Skills;
using Delta.Utilities.Xml;
using Soulcraft.Entities;
using System.Globalization;
using Delta.Rendering.Effects;
using BralaVan;

namespace Soulcraft.Skills.ActiveSkills.EnemySkills.Demon
{
	public class GladiatorBossMagicSkill : MagicSkill
	{
		private const string damageRadiusProperty = "DamageRadius";

		private BaseUnit target;
		private EditorEffect targetEffect;
		private long lastActiveTickTime;

		private float damageRadius;
		public float AttackAnimationDamageDelay
		{
			get;
			private set;
		}

		public override bool CanActivate
		{
			get
			{
				BasePlayer casterPlayer = Caster as BasePlayer;
				if (casterPlayer != null) {
					// Player casters additionally need their weapon visible, since the weapon
					// model is what gets thrown.
					return base.CanActivate && casterPlayer.ShowWeapon;
				}
				return base.CanActivate;
			}
		}

		public GladiatorBossMagicSkill () : this (null)
		{
		}

		public GladiatorBossMagicSkill (BaseUnit setCaster) : base (TrackingType.Magic, "GladiatorBossMagicSkill", setCaster, UnitRace.Demon)
		{
			AnimationName = "WeaponThrow";
			// New instances take damageRadius from the default object registered under this
			// class's name.
			GladiatorBossMagicSkill gladiatorBossMagicSkill = GameplayValues.GetDefaultValueObject (this.GetType ().Name) as GladiatorBossMagicSkill;
			if (gladiatorBossMagicSkill != null) {
				damageRadius = gladiatorBossMagicSkill.damageRadius;
			}
		}

		public override void Tick ()
		{
			base.Tick ();
			if (target != null && IsActive) {
				BaseUnit c = Caster as BaseUnit;
				if (c != null) {
					Vector v = c.Position - target.Position;
					v.Normalize ();
					// The vector points from the target to the caster, so adding 180 degrees turns
					// the override toward the target; the override is given 0.15 as its duration
					// argument.
					c.OverrideAttackData (new ControllerData (AngleHelper.AngleFromDirection (v) + 180f, 1f), 0.15f);
				}
			}
			if (AttackAnimationDamageDelay > 0) {
				AttackAnimationDamageDelay -= Time.Delta;
				// A projectile is only created after RemainingCastingDelay reaches zero, while the
				// damage countdown is still positive; it also needs the caster to have a visible
				// weapon model.
				if (RemainingCastingDelay <= 0) {
					BaseUnit p = Caster as BaseUnit;
					if (p != null && p.Items != null && p.WeaponItem != null && p.WeaponItem.Model != null && p.ShowWeapon) {
						// Without a target, the throw follows the caster's current direction.
						Vector v = target == null ? Caster.Direction : target.Position - Caster.Position;
						v.Normalize ();
						// Physical damage is based on the caster's level, the skill's Damage and
						// its armor modifiers; the projectile uses the caster's weapon model as
						// its mesh.
						BoomerangProjectile boomerangProjectile = new BoomerangProjectile (Caster, Caster.Position + Vector.UnitZ, v, ProjectileSpeed, AoERange, new Damage (Caster.Level, Damage, this, ArmorModifiers, DamageType.Physical), damageRadius, EffectName, "WeaponThrowImpact", p.WeaponItem.Model, false);
						boomerangProjectile.Return = true;
						boomerangProjectile.Rotate = true;
						boomerangProjectile.SetScaleFactor (2f);
						boomerangProjectile.HitSoundName = SoundHitName;
						boomerangProjectile.RotationAmount = new Vector (0f, 0f, 75f);
						boomerangProjectile.Orientation -= new Vector (90f, 0, 90);
						Caster.ParentLevel.Add (boomerangProjectile);
					}
				}
			}
		}

		public override bool Activate (Vector position, bool direct)
		{
			// The requested position is ignored; activation always uses the caster's position.
			if (base.Activate (Caster.Position, direct)) {
				AttackAnimationDamageDelay = CastingDelay;
				IsActive = true;
				BaseUnit c = Caster as BaseUnit;
				if (c == null) {
					return false;
				}
				// Searches twice the AoE range over a 180 degree arc for an enemy to set as
				// AutoAimTarget.
				c.AutoEnemySelection (AoERange * 2f, 180f);
				if (c.AutoAimTarget == null) {
					return false;
				}
				UpdateUnitTarget (c);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Expects a non-null AutoAimTarget, which Activate checks. The target is moved into the
		/// skill and cleared on the caster.
		/// </summary>
		private void UpdateUnitTarget (BaseUnit casterPlayer)
		{
			target = casterPlayer.AutoAimTarget;
			casterPlayer.AutoAimTarget = null;
			Vector v = target.Position - casterPlayer.Position;
			v.Normalize ();
			casterPlayer.Direction = v;
		}

		public override bool Deactivate ()
		{
			if (base.Deactivate ()) {
				if (targetEffect != null) {
					targetEffect.Deactivate ();
					targetEffect = null;
				}
				// Clearing the target stops Tick from steering the caster and makes later throws
				// use the caster's direction.
				target = null;
				return true;
			}
			return false;
		}

		public override void GetPreloadData(PreloadData data)
		{
			base.GetPreloadData(data);
			// The impact effect is not named in the XML effect name, so it is preloaded here.
			data.AddEffect("WeaponThrowImpact", 1);
		}

		public override void LoadFromXml (XmlNode node, XmlInfo info)
		{
			base.LoadFromXml (node, info);
			if (info.Mode == LoadSaveMode.StaticMode) {
				// Invariant culture makes parsing match the format SaveToXml writes, and only
				// static-mode loads read the radius.
				damageRadius = float.Parse (node.GetAttribute (damageRadiusProperty, false), NumberFormatInfo.InvariantInfo);
			}
		}

		public override XmlNode SaveToXml (XmlNode parentNode, XmlInfo info)
		{
			XmlNode node = base.SaveToXml (parentNode, info);
			node.AddAttribute (damageRadiusProperty, damageRadius.ToString(NumberFormatInfo.InvariantInfo));
			return node;
		}
	}
}
