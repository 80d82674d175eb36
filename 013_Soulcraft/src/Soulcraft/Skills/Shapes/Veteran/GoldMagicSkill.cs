/*
 * Implements a magic skill that fires a line of five blasts from the cast point toward an
 * auto-selected enemy or the caster's facing. Activate picks or keeps a target, fixes position and
 * direction, and stuns and knocks up enemies at the origin. It also arms remainingHoleCounter and
 * the timing fields. Tick then places one blast every 0.18 s after an initial 150 ms; each blast
 * spawns damage and slowdown entities and reapplies the stun. While the caster is empowered,
 * blasts are larger, hit twice as hard, are spaced further apart, and the last one consumes an
 * empower charge.
 */
using System;
using Delta.InputSystem;
using Delta.PhysicsEngine;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Xml;
using Soulcraft.AttributeModifiers;
using Soulcraft.AttributeModifiers.SpellBuffs;
using Soulcraft.Effects;
using Soulcraft.Engine;
using Soulcraft.Entities.Environment.LifeTimeEntities;
using Soulcraft.Entities.Units;
using Soulcraft.Entities.Units.Player;
using Soulcraft.Equipment;
using Soulcraft.Level;
using BralaVan;
using Soulcraft.Entities;

namespace Soulcraft.Skills.Shapes.Veteran
{
	/// <summary>
    /// Magic skill that sends a line of blasts damaging, slowing and stunning enemies
	/// </summary>
    public class GoldMagicSkill : ActiveSkill
    {		
        #region Constants

        private const string alternativeEffectProperty = "AlternativeEffect";
        
        #endregion
        #region Attributes

		/// <summary>
		/// Origin of the blast line, already offset from the ground; restored if base.Activate
		/// fails.
		/// </summary>
		private Vector position;
		private Vector direction;
        /// <summary>
        /// Cached between casts so rapid recasts keep aiming at the same enemy.
        /// </summary>
        private BaseUnit target;

		/// <summary>
		/// Blasts still to place; zero means Tick does nothing beyond base.Tick.
		/// </summary>
		private int remainingHoleCounter;

		/// <summary>
		/// Refreshed by Tick while a target exists; Activate reselects a target when more than 250
		/// ms have passed since it.
		/// </summary>
		private long lastActiveTickTime;
		/// <summary>
		/// Holds the time Activate succeeded; Tick waits until 150 ms after it before placing the
		/// first blast.
		/// </summary>
		private long firstHoleDelay;

		/// <summary>
		/// Distance along direction for the next blast, starting at 2.
		/// </summary>
		private float currentLength;

        private string alternativeEffect;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public GoldMagicSkill() : this(null)
        {
			AnimationName = "AttackB3";
        }
        
        /// <summary>
        /// Constructor
        /// </summary>
		public GoldMagicSkill(BaseUnit setCaster)
			: base(TrackingType.Magic, "GoldMagicSkill", setCaster, EquipmentType.Amulet, UnitRace.Angel)
        {
            AnimationName = "AttackB3";

			GoldMagicSkill defaultValues = GameplayValues.GetDefaultValueObject(GetType().Name) as GoldMagicSkill;
			if (defaultValues != null)
			{
                alternativeEffect = defaultValues.alternativeEffect;
			}
        }

        #endregion

        #region Eventhandling

        public override void ActivateEffect()
        {
            base.ActivateEffect();

            BaseUnit unit = Caster as BaseUnit;
            if (unit == null)
            {
                return;
            }

            // Turns the caster toward the chosen line before the physics push and screen shake.
            unit.Direction = direction;

            if (Setup.HdPhysics)
            {
                Physics.ApplyExplosion(position + direction * 2f, 20f);
            }

            SoulcraftLevel.AddShake(0.5f, LightShake, 2f);
        }

		public override bool Activate(Vector position, bool direct)
		{
            // Saved so a failed base.Activate leaves the previous line untouched, since both
            // fields are overwritten before that call.
            Vector previousPosition = this.position;
            Vector previousDirection = direction;

            BaseUnit unit = Caster as BaseUnit;
            if (unit == null)
            {
                return false;
            }

            // A target is kept only if it is alive and the last blast tick that saw it is at most
            // 250 ms old.
            bool isNewTarget = (target == null) || target.IsDead || Time.Milliseconds - lastActiveTickTime > 250;
            if (isNewTarget)
            {
			    // Selection uses AoERange and 180 degrees; for a BasePlayer the call goes through
			    // the BasePlayer type.
			    if (unit is BasePlayer)
			    {
				    (unit as BasePlayer).AutoEnemySelection(AoERange, 180f);
			    }
			    else
			    {
				    unit.AutoEnemySelection(AoERange, 180f);
			    }

                target = unit.AutoAimTarget;
            }

            direction = Caster.Direction;
            if (target != null)
            {
                // Clearing AutoAimTarget means a later selection must find the enemy again; this
                // skill keeps its own copy in target.
                unit.AutoAimTarget = null;

                // Aims from the caster to the target; without a target the caster's own facing is
                // used.
                direction = target.Position - unit.Position;
                direction.Normalize();
            }

            if (EmpowerBuff.IsEmpowered(Caster as BaseUnit))
            {
                Sound.Play("LightBombActivate");
            }

			this.position = position + SoulcraftLevel.EffectOffsetFromGround;

			if (!base.Activate(this.position, direct))
			{
				this.position = previousPosition;
				direction = previousDirection;
				return false;
			}

			currentLength = 2;
			remainingHoleCounter = 5;

            // The origin gets the stun immediately; each blast in Tick applies it again at its own
            // spot.
            ApplyBuffsToEnemies(this.position);

			firstHoleDelay = Time.Milliseconds;

			return true;
        }

        private void ApplyBuffsToEnemies(Vector buffPosition)
        {
            // Area passed to ForEachEntity2D: 1.5 normally, 3 while empowered.
            float sizeFactor = 1.5f;
            if (EmpowerBuff.IsEmpowered(Caster as BaseUnit))
            {
                sizeFactor *= 2;
            }

            Caster.ParentLevel.ForEachEntity2D(delegate(BaseEntity entity)
            {
                BaseUnit unit = entity as BaseUnit;
                if (unit != null && unit != Caster && unit.Team != Caster.Team)
                {
                    // Skips neutral units unless they accept friendly fire; the caster's own team
                    // is already excluded.
                    if (unit.RecieveFriendlyFire || unit.Team != UnitTeam.Neutral)
                    {
                        SkillHelper.ApplySmallKnockup(Caster, unit);

                        StunningBuff buff = new StunningBuff(Caster, 2.0f, "Stun");
                        buff.Activate(unit);
                    }
                }

                return true;
            }, buffPosition, sizeFactor);
        }

        public override void Tick()
        {
            base.Tick();

			if (remainingHoleCounter == 0)
			{
				return;
			}

			if (target != null)
			{
				lastActiveTickTime = Time.Milliseconds;
			}
			
			// With 5 blasts every 0.18 s after 150 ms, the line finishes in roughly a second.
			if ((Time.Milliseconds - firstHoleDelay) > 150 && Time.CheckEvery(0.18f))
			{
                BaseUnit unit = Caster as BaseUnit;

				// Empowered state is checked per blast, so a line can mix both kinds if it changes
				// mid-sequence.
				if (EmpowerBuff.IsEmpowered(unit))
				{
					// Empowered spacing of 3 puts blasts at 2, 5, 8, 11 and 14 units from the
					// origin.
					Vector fireHolePosition = position + direction * currentLength;

                    Sound.Play(SoundHitName);
					EditorEffect.Activate(alternativeEffect, fireHolePosition);

					DamageEntity damageEntity = new DamageEntity(Caster, fireHolePosition, Duration * 2, 
                        new Damage(Caster.Level, Damage * 2, this, ArmorModifiers, DamageType.Magical), 
                        2, 0.5f);

					SlowdownEntity slowdownEntity = new SlowdownEntity(Caster, fireHolePosition, Duration * 2, 
                        new Damage(Caster.Level, 0, this, ArmorModifiers, DamageType.Magical), 2, "", "");

					Caster.ParentLevel.Add(damageEntity);
					Caster.ParentLevel.Add(slowdownEntity);

                    ApplyBuffsToEnemies(fireHolePosition);

					currentLength += 3f;
					remainingHoleCounter--;

					// After the first blast the caster is turned to face the line again.
					if (remainingHoleCounter == 4)
					{
						unit.Direction = direction;
					}

					if (remainingHoleCounter == 0)
					{
						// Only the final blast uses a charge, and only if the caster is still
						// empowered at that moment.
						EmpowerBuff.UseChargeFrom(unit);

						IsActive = false;
					}
				}
				else
				{
					// Normal spacing of 2 puts blasts at 2, 4, 6, 8 and 10 units.
					Vector fireHolePosition = position + direction * currentLength;

                    Sound.Play(SoundHitName);
					EditorEffect.Activate(EffectName, fireHolePosition);

					DamageEntity damageEntity = new DamageEntity(Caster, fireHolePosition, Duration * 2, 
                        new Damage(Caster.Level, Damage, this, ArmorModifiers, DamageType.Magical), 
						1.5f, 0.5f);

					SlowdownEntity slowdownEntity = new SlowdownEntity(Caster, fireHolePosition, Duration * 2, 
                        new Damage(Caster.Level, 0, this, ArmorModifiers, DamageType.Magical), 2, "", "");

					Caster.ParentLevel.Add(damageEntity);
					Caster.ParentLevel.Add(slowdownEntity);

                    ApplyBuffsToEnemies(fireHolePosition);

					currentLength += 2f;
					remainingHoleCounter--;

					if (remainingHoleCounter == 4)
					{
						unit.Direction = direction;
					}

					if (remainingHoleCounter == 0)
					{
						IsActive = false;
					}
				}


			}
        }

        public override void GetPreloadData(PreloadData data)
        {
            base.GetPreloadData(data);
            
            data.AddEffect(EffectName, 4);
            // Preloads the empowered variant too, since the caster may be empowered at any blast.
            data.AddEffect(alternativeEffect, 4);
        }

        public override void LoadFromXml(XmlNode node, XmlInfo info)
        {
            base.LoadFromXml(node, info);

            if (info.Mode == LoadSaveMode.StaticMode)
            {
                // Only the static-mode load sets the empowered effect name; otherwise the default
                // object's value stays.
                alternativeEffect = node.GetAttribute(alternativeEffectProperty, false);
            }
        }

        public override XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
        {
            XmlNode node = base.SaveToXml(parentNode, info);
            node.AddAttribute(alternativeEffectProperty, alternativeEffect);

            return node;
        }

        #endregion
    }
}
