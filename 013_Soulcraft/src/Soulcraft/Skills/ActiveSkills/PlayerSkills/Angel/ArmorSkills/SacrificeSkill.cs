/*
 * Trades part of the caster's own health for a delayed area blast. Activate spawns three orbiting
 * wisp effects, takes a capped amount of the caster's health and gives it a strong damage
 * reduction buff. Tick animates the wisps while the skill is active. When the base class sets
 * executeCast, Tick removes the wisps, plays the explosion, and damages and knocks back enemies
 * around the caster. Deactivate removes any remaining wisps and restores the model colour that
 * ActivateEffect greyed. wispList also serves as the sign that wisps exist, so each path that
 * removes them sets it to null.
 */
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Globalization;
using Delta.UserInterface.I18n;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Delta.Utilities.Xml;
using Soulcraft.AttributeModifiers.AttributeBuffs;
using Soulcraft.AttributeModifiers.SpellBuffs;
using Soulcraft.Effects;
using Soulcraft.Engine;
using Soulcraft.Entities;
using Soulcraft.Entities.Units;
using Soulcraft.Equipment;
using Soulcraft.Helpers;
using Soulcraft.Level;
using RandomHelper = Delta.Utilities.Helpers.RandomHelper;

namespace Soulcraft.Skills.ActiveSkills.PlayerSkills.Angel.ArmorSkills
{
    public class SacrificeSkill : ActiveSkill
    {
        #region Constants

        private const string ReducingPercentageProperty = "ReducingPercentage";

        #endregion

        #region Private Fields

        /// <summary>
        /// Each entry pairs a wisp effect with its angle offset (0, 120 or 240), which Tick adds to
        /// the shared wispRotation.
        /// </summary>
        private List<KeyValuePair<EditorEffect, float>> wispList;
        /// <summary>
        /// Animation state reset in each Activate: radius starts at 1, rotation at 0 and speed at
        /// 90, and effectTime counts time since the cast.
        /// </summary>
        private float wispDistance;
        private float wispRotation;
        private float wispRotationSpeed;
        private float effectTime;

        #endregion

        #region Properties

        [CategoryAttribute("Utility"), DescriptionAttribute("The amount of slow the buff gives.")]
        [Browsable(true)]
        public float ReducingPercentage { get; set; }

        #endregion

        #region Init

        public SacrificeSkill() : this(null)
        {            
        }

        public SacrificeSkill(BaseUnit setCaster) : base(TrackingType.Sacrifice, "Sacrifice", setCaster, EquipmentType.Armor, UnitRace.Angel)
        {            
            AnimationName = "Sacrifice";

            SacrificeSkill defaultSkill = GameplayValues.GetDefaultValueObject(GetType().Name) as SacrificeSkill;
            if (defaultSkill != null)
            {
                // Only ReducingPercentage comes from the defaults. Without a default object it
                // stays 0, so the health cost in Activate works out to 0 for a caster with at
                // least 1 health.
                ReducingPercentage = defaultSkill.ReducingPercentage;                
            }
        }

        #endregion

        public override void Tick()
        {
            base.Tick();
            if (IsActive && wispList != null)
            {
                effectTime += BralaVan.Time.Delta;
                // Runs in three phases. For the first second the wisps spread out at 5 per second
                // while spinning up by 180 per second. Until 2.5 they only spin faster. After that
                // they close in at 25 per second. One second in, the radius is about 6 and the
                // speed about 270.
                if (effectTime < 1)
                {
                    wispRotationSpeed += BralaVan.Time.Delta * 180;
                    wispDistance += BralaVan.Time.Delta * 5;
                }
                else if (effectTime < 2.5f)
                {
                    wispRotationSpeed += BralaVan.Time.Delta * 180;
                }
                else
                {
                    wispDistance -= BralaVan.Time.Delta * 25;
                }
                
                wispRotation += BralaVan.Time.Delta * wispRotationSpeed;
                foreach (KeyValuePair<EditorEffect, float> wisp in wispList)
                {
                    // Each wisp sits one unit above the caster, on a circle of radius
                    // wispDistance, at its own offset from the common rotation.
                    wisp.Key.Effect.Position = (Caster.Position + Delta.Utilities.Datatypes.Vector.UnitZ +
                        AngleHelper.DirectionFromAngle(wispRotation + wisp.Value) * wispDistance);
                }
            }

            // This block is outside the IsActive check, so the blast runs on any tick where
            // executeCast is set.
            if (executeCast)
            {
                executeCast = false;
                if (wispList != null)
                {
                    foreach (KeyValuePair<EditorEffect, float> wisp in wispList)
                    {
                        wisp.Key.Effect.Deactivate();
                    }
                    EditorEffect.Activate("SacExplosion", Caster.Position + SoulcraftLevel.EffectOffsetFromGround);
                    // Setting the list to null stops the orbit code and keeps Deactivate from
                    // deactivating the same wisps again.
                    wispList = null;
                }

                Caster.ParentLevel.ForEachEntity2D(delegate(BaseEntity entity)
                {
                    BaseUnit unit = entity as BaseUnit;
                    if (unit != null && unit != Caster)
                    {
                        // Deal damage
                        if (unit.Team != Caster.Team)
                        {
                            if (unit.RecieveFriendlyFire || unit.Team != UnitTeam.Neutral)
                            {
                                unit.TakeDamage(Caster, new Damage(Caster.Level, Damage, this, 
                                    ArmorModifiers, DamageType.Magical));
                                SkillHelper.ApplyBigKnockback(Caster, unit, true, true, Caster.Position, false);                                
                            }
                        }
                    }
                    return true;
                }, Caster.Position, AoERange);
                if (Setup.HdPhysics)
                {
                    Delta.PhysicsEngine.Physics.ApplyExplosion(Caster.Position, 100);
                }                
                SoulcraftLevel.AddShake(1, 1, 2);
            }
        }

        #region Overrides Inherited

        public override void ActivateEffect()
        {
            base.ActivateEffect();
            // Greyed while the skill runs; Deactivate sets the colour back to Black.
            Caster.Model.BlendColor = Delta.Utilities.Datatypes.PreciseColor.Grey;
            SoulcraftLevel.AddZoom(Duration, 3, 0.9f, LightShake);
        }

        public override bool Activate(Delta.Utilities.Datatypes.Vector targetPosition, bool direct)
        {
            if (base.Activate(Caster.Position, direct))
            {
                wispList = new List<KeyValuePair<EditorEffect, float>>();
                wispList.Add(new KeyValuePair<EditorEffect, float>(EditorEffect.Activate(EffectName,
                    Caster.Position), 0));
                wispList.Add(new KeyValuePair<EditorEffect, float>(EditorEffect.Activate(EffectName,
                    Caster.Position), 120));
                wispList.Add(new KeyValuePair<EditorEffect, float>(EditorEffect.Activate(EffectName,
                    Caster.Position), 240));

                wispDistance = 1;
                wispRotation = 0;
                wispRotationSpeed = 90;
                effectTime = 0;

                BaseUnit target = Caster.Unit;
                if (target != null)
                {
                    // The amount is MaxHealth * ReducingPercentage, capped at Health - 1. With
                    // MaxHealth 200, ReducingPercentage 0.3 and Health 100 it is 60; with Health
                    // 40 it is 39. No source unit is passed, and the type is Direct.
                    target.TakeDamage(null, new Damage(Caster.Level, MathHelper.Min(target.Health - 1, target.MaxHealth *
                        ReducingPercentage), this, ArmorModifiers, DamageType.Direct));

                    // Applied to the caster after the self-damage, with a value of 0.99, for
                    // Duration.
                    var buff = new DamageReductionBuff(Caster, Duration, 0.99f, "");
                    buff.Activate(target);
                }

                return true;
            }
            return false;
        }

        public override bool Deactivate()
        {
            if (base.Deactivate())
            {
                if (wispList != null)
                {
                    foreach (KeyValuePair<EditorEffect, float> wisp in wispList)
                    {
                        wisp.Key.Effect.Deactivate();
                    }
                }
                wispList = null;
                // Restores the colour that ActivateEffect greyed.
                Caster.Model.BlendColor = Delta.Utilities.Datatypes.PreciseColor.Black;

                return true;
            }
            return false;
        }
        #endregion        

        public override string GetNamePrefix()
        {
            int roll = RandomHelper.RandomInt(1, 5);
            return Localization.Get("skill_sacrifice_prefix" + roll);
        }

        public override string GetNameSuffix()
        {
            int roll = RandomHelper.RandomInt(1, 5);
            return Localization.Get("skill_sacrifice_suffix" + roll);
        }

        #region Serialization

        public override XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
        {
            XmlNode node = base.SaveToXml(parentNode, info);
            // Saved and loaded only in static mode, matching LoadFromXml; the invariant culture
            // lets a value such as 0.3 round-trip.
            if (info.Mode == LoadSaveMode.StaticMode)
            {
                node.AddAttribute(ReducingPercentageProperty, ReducingPercentage.ToString(CultureInfo.InvariantCulture.NumberFormat));
            }
            return node;
        }

        public override void LoadFromXml(XmlNode node, XmlInfo info)
        {
            base.LoadFromXml(node, info);
            if (info.Mode == LoadSaveMode.StaticMode)
            {
                ReducingPercentage = float.Parse(node.GetAttribute(ReducingPercentageProperty, false),
                    CultureInfo.InvariantCulture.NumberFormat);
            }
        }

        #endregion

        public override void GetPreloadData(PreloadData data)
        {
            base.GetPreloadData(data);
            // Preloads the explosion effect that Tick plays when the cast executes.
            data.AddEffect("SacExplosion", 1);
        }
    }
}
