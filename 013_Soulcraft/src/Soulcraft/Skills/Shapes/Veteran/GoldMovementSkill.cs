/*
 * Implements a movement skill that turns the caster into a fast, shrunken, non-solid form that
 * damages enemies around it. Activate applies damage reduction, extra tenacity and a speed buff,
 * and notes whether the caster is empowered. Tick runs only after ActivateEffect has created the
 * effect; it shrinks the caster over the first 0.25 s, hides the model in between and grows it
 * again in the last 0.25 s. On a fixed interval it also damages nearby enemies and, when
 * empowered, leaves a damaging and slowing fire trail. Deactivate undoes these changes and spends
 * an empower charge if one was used.
 */
using BralaVan;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Xml;
using Soulcraft.AttributeModifiers.SpellBuffs;
using Soulcraft.Effects;
using Soulcraft.Engine;
using Soulcraft.Entities;
using Soulcraft.Entities.Environment.LifeTimeEntities;
using Soulcraft.Entities.Units;
using Soulcraft.Entities.Units.Player;
using Soulcraft.Equipment;
using Soulcraft.Level;
using Soulcraft.AttributeModifiers;

namespace Soulcraft.Skills.Shapes.Veteran
{
	/// <summary>
    /// Movement skill that shrinks and speeds up the caster, damaging nearby enemies
	/// </summary>
    public class GoldMovementSkill : ActiveSkill
    {		
        #region Constants
		
        private const string alternativeEffectProperty = "AlternativeEffect";

        #endregion

        #region Attributes

		/// <summary>
		/// Set by ActivateEffect and cleared by Deactivate; its being non-null gates both Tick and
		/// most of Deactivate's cleanup.
		/// </summary>
		private EditorEffect effect;
		private EditorEffect fireTrackEffect;
		/// <summary>
		/// Caster's X scale at activation; Deactivate restores all three axes to it.
		/// </summary>
		private float defaultScale;

		/// <summary>
		/// Seconds since Activate, compared against Duration to choose the shrink, hidden and grow
		/// phases.
		/// </summary>
		private float activeTime;
        
        private HideModelBuff hideModelBuff;

        /// <summary>
        /// Latched when Activate runs, so the trail and charge use follow the state at cast time
        /// rather than later changes.
        /// </summary>
        private bool isEmpowered;

        private string alternativeEffect;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public GoldMovementSkill() : this(null)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
		public GoldMovementSkill(BaseUnit setCaster)
			: base(TrackingType.Movement, "Speed Walk", setCaster, EquipmentType.Boots, UnitRace.Angel)
        {
			// Created once with the Duration known at construction and reused for every cast.
			hideModelBuff = new HideModelBuff(setCaster, Duration);

            GoldMovementSkill defaultValues = GameplayValues.GetDefaultValueObject(GetType().Name) as GoldMovementSkill;
            if (defaultValues != null)
            {
                alternativeEffect = defaultValues.alternativeEffect;
            }
        }

        #endregion

        #region Eventhandling

        public override float CastingMoveSpeedFactor
        {
            get
            {
                BaseUnit unit = Caster as BaseUnit;
                if (unit != null && EmpowerBuff.IsEmpowered(unit))
                {
                    // Empowered casters move at the charge speed factor while casting.
                    return ChargeMoveSpeedFactor;
                }

                return base.CastingMoveSpeedFactor;
            }
        }

        public override void ActivateEffect()
        {
            base.ActivateEffect();

			effect = EditorEffect.Activate(EffectName, Caster.Position + new Vector(0, 0, 1.5f));

			if (EmpowerBuff.IsEmpowered(Caster as BaseUnit))
			{
                fireTrackEffect = EditorEffect.Activate(alternativeEffect, Caster.Position);
				// Negating the caster orientation aligns the trail effect; Tick repeats this as
				// the caster turns.
				fireTrackEffect.Effect.Rotation = -Caster.Orientation;
			}
        }

        public override bool Activate(Vector position, bool direct)
        {
			// Starts at the caster's own position; the requested position is not used.
			if (base.Activate(Caster.Position, direct))
			{
                BaseUnit unit = Caster as BaseUnit;

                DamageReductionBuff resistBuff = new DamageReductionBuff(Caster, Duration, 0.9f, "");
                resistBuff.Activate(Caster.Unit);

				// Matching subtractions of 0.5 tenacity and the reset of IsSolid happen in
				// Deactivate.
				Caster.Unit.Tenacity += 0.5f;
				Caster.Unit.IsSolid = false;

				unit.ShowWeapon = false;

                MoveSpeedIncreaseBuff increaseBuff = new MoveSpeedIncreaseBuff(Caster, Duration, 0.9f, "");
				// Modifier is set before ApplyValues, so values from BuffProperties are applied
				// after it.
				increaseBuff.Modifier = 2f;
				increaseBuff.ApplyValues(Caster.BuffProperties);
                increaseBuff.Activate(Caster.Unit);

				defaultScale = Caster.Scale.X;

				activeTime = 0f;

				if (EmpowerBuff.IsEmpowered(unit))
				{
                    Sound.Play("LightBombActivate");
					isEmpowered = true;
				}

				return true;
			}

            return false;         
        }

		public override void Tick()
		{
			base.Tick();

			if (IsActive)
			{
				if (effect == null)
				{
					return;
				}

				activeTime += Time.Delta;

				if (activeTime < 0.25f)
				{
					// Each frame multiplies scale by (1 - 6 × delta); at 1/60 s that is 0.9 per
					// frame, about 0.21 of the size after 15 frames.
					Caster.Scale -= Caster.Scale * (6.0f * Time.Delta);
				}
				else if ((Duration - activeTime) < 0.25f)
				{
					hideModelBuff.Deactivate();

					// Grows by (1 + 6 × delta) per frame, about 4.2 times over 15 frames. That
					// leaves roughly 0.86 of the original size, so Deactivate sets the exact
					// scale.
					Caster.Scale += Caster.Scale * (6.0f * Time.Delta);
				}
				else if (!hideModelBuff.IsActive)
				{
					hideModelBuff.Activate(Caster.Unit);
				}

				if (effect != null)
				{
					effect.Effect.Position = Caster.Position + new Vector(0, 0, 1.5f);
				}

				// The MediumShake value is reused as the damage interval in seconds.
				float updateTime = MediumShake;

				if (Time.CheckEvery(updateTime))
				{
					if (isEmpowered)
					{
						fireTrackEffect.Effect.Position = Caster.Position;
						fireTrackEffect.Effect.Rotation = -Caster.Orientation;

						DamageEntity damageEntity = new DamageEntity(Caster, Caster.Position, 2.7f, 
                            new Damage(Caster.Level, Damage, this, ArmorModifiers, DamageType.Magical), 
						    1f, 0.25f);

						SlowdownEntity slowdownEntity = new SlowdownEntity(Caster, Caster.Position, 2.7f, 
                            new Damage(Caster.Level, 0, this, ArmorModifiers, DamageType.Magical), 1, "", "");

						Caster.ParentLevel.Add(damageEntity);
						Caster.ParentLevel.Add(slowdownEntity);
					}

					bool playHitSound = false;

                    // Scaling by the interval keeps damage per second near Damage whatever the
                    // interval is.
                    Damage dmg = new Damage(Caster.Level, Damage * updateTime, this, ArmorModifiers, DamageType.Magical);
                    Caster.ParentLevel.ForEachEntity2D(delegate(BaseEntity entity)
					{
						BaseUnit unit = entity as BaseUnit;
						if (unit != null && unit != Caster && unit.Team != Caster.Team)
						{
                            if (unit.RecieveFriendlyFire || unit.Team != UnitTeam.Neutral)
							{
                                unit.TakeDamage(Caster, dmg, true);
								playHitSound = true;
							}
						}

						return true;
                    }, Caster.Position, AoERange);

					// One hit sound per interval, however many units were hit.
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

				// Tenacity, scale and weapon visibility are restored only inside this branch,
				// which requires ActivateEffect to have run.
				if (effect != null)
				{
					effect.Deactivate();
					effect = null;

					if (isEmpowered)
					{
                        BaseUnit unit = Caster as BaseUnit;

						fireTrackEffect.Effect.StopEmitters();

						isEmpowered = false;

						// The charge is used at the end of the skill, not at the start.
						EmpowerBuff.UseChargeFrom(unit);
					}

					hideModelBuff.Deactivate();
					Caster.Unit.Tenacity -= 0.5f;

					Caster.Scale = new Vector(defaultScale, defaultScale, defaultScale);
					(Caster as BaseUnit).ShowWeapon = true;
				}

				return true;
			}

			return false;
		}
         
        public override void LoadFromXml(XmlNode node, XmlInfo info)
        {
            base.LoadFromXml(node, info);

            if (info.Mode == LoadSaveMode.StaticMode)
            {
                alternativeEffect = node.GetAttribute(alternativeEffectProperty, false);
            }
        }

        public override XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
        {
            XmlNode node = base.SaveToXml(parentNode, info);
            node.AddAttribute(alternativeEffectProperty, alternativeEffect);

            return node;
        }
        
        public override void GetPreloadData(PreloadData data)
        {
            base.GetPreloadData(data);
            // Only one trail effect exists per cast.
            data.AddEffect(alternativeEffect, 1);
        }

        #endregion
    }
}
