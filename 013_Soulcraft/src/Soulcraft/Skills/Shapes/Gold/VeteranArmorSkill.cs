/*
 * Turns the caster's armor into a timed bombardment: activation queues every hostile unit within
 * AoERange of the caster, and each Tick takes the next queued unit every half second. A unit
 * carrying a MarkBuff takes markedEnemiesDamage scaled by the caster's MagicDamage, is stunned and
 * loses its marks; any other unit takes the base Damage and is slowed. Both kinds of hit then
 * share the effect, damage, knockback, optional physics push and screen shake. markedEnemiesDamage
 * comes from the gameplay default object at construction or from static-mode XML.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using Soulcraft.Effects;
using Soulcraft.Engine;
using Soulcraft.Entities.Units;
using Soulcraft.Equipment;
using Soulcraft.Level;
using Soulcraft.AttributeModifiers;
using Soulcraft.AttributeModifiers.SpellBuffs;
using Delta.Utilities.Datatypes;
using Delta.PhysicsEngine;
using Soulcraft.AttributeModifiers.AttributeBuffs;
using BralaVan;
using Delta.Utilities.Xml;

namespace Soulcraft.Skills.Shapes.Gold
{
    public class VeteranArmorSkill : ActiveSkill
    {
        private const string MarkedEnemiesDamageProperty = "MarkedEnemiesDamage";

        /// <summary>
        /// Queue of pending targets, filled by Activate and emptied from the end by Tick; null
        /// until the first successful activation.
        /// </summary>
        private List<BaseUnit> targetList;
        private float markedEnemiesDamage;

        public VeteranArmorSkill()
            : this(null)
        {

        }

        public VeteranArmorSkill(BaseUnit setCaster)
            : base(BaseSkill.TrackingType.Armor, "VeteranArmorSkill", setCaster, EquipmentType.Armor, UnitRace.Angel)
        {
            AnimationName = "LeftHandGesture";


            // If no default object of this type exists, markedEnemiesDamage stays 0, so marked
            // units would take no damage.
            VeteranArmorSkill skill = GameplayValues.GetDefaultValueObject(this.GetType().Name) as VeteranArmorSkill;
            if (skill != null)
            {
                markedEnemiesDamage = skill.markedEnemiesDamage;
            }
        }


        public override void Tick()
        {
            base.Tick();

            if (targetList != null && targetList.Count > 0)
            {
                // Paces the hits: a list of 4 units is worked through in about 2 seconds rather
                // than in one frame.
                if (Time.CheckEvery(0.5f))
                {
                    // Popping from the end means units are hit in the reverse of the order
                    // ForEachEntity2D reported them.
                    var target = targetList.Last();
                    targetList.RemoveAt(targetList.Count - 1);

                    bool isMarked = target.ActiveBuffs.Any(modifier => modifier is MarkBuff);
                    // Example: markedEnemiesDamage 3 with MagicDamage 40 gives 120 for a marked
                    // unit.
                    float damage = isMarked ? markedEnemiesDamage * this.Caster.BuffProperties.MagicDamage : Damage;

                    // The branch is picked by comparing the computed value with Damage, not by
                    // isMarked, so a marked unit whose scaled damage equals Damage takes the slow
                    // branch.
                    if (damage != Damage)
                    {
                        var markEffect = new StunningBuff(null, 2f, "Stun");
                        markEffect.Activate(target);

                        Soulcraft.Engine.Sound.Play("LightBomb");
                        foreach (var modifier in target.ActiveBuffs)
                        {
                            if (modifier is MarkBuff)
                            {
                                modifier.Deactivate();
                            }
                        }
                    }
                    else
                    {
                        var moveSpeedDebuff = new MoveSpeedReductionBuff(this.Caster, 2f, 50f, "");
                        moveSpeedDebuff.Activate(target);
                    }

                    EditorEffect.Activate(EffectName, target.Position + SoulcraftLevel.EffectOffsetFromGround);

                    target.TakeDamage(Caster, new Damage(Caster.Level, damage, this, ArmorModifiers, DamageType.Magical), true);
                    Soulcraft.Engine.Sound.Play(SoundHitName);
                    Soulcraft.Skills.SkillHelper.ApplySmallKnockback(Caster, target, false, true, Vector.Zero);

                    if (Soulcraft.Setup.HdPhysics)
                    {
                        Physics.ApplyExplosion(target.Position, 50f);
                    }

                    SoulcraftLevel.AddShake(0.25f, 0.08f, 2.0f);
                }
            }
        }


        public override bool Activate(Vector position, bool direct)
        {
            // The requested position is ignored; the skill is always centred on the caster.
            if (base.Activate(Caster.Position, direct))
            {
                // A new list replaces any targets still queued from an earlier activation.
                this.targetList = new List<BaseUnit>();
                SoulcraftLevel level = this.Caster.ParentLevel;
                level.ForEachEntity2D(delegate(Entities.BaseEntity entity)
                {
                    BaseUnit unit = entity as BaseUnit;

                    // Keeps living units on other teams, skipping neutrals unless they accept
                    // friendly fire.
                    if (unit != null)
                        if (unit != this.Caster)
                            if (!unit.IsDead)
                                if (unit.Team != this.Caster.Team)
                                    if (unit.RecieveFriendlyFire || unit.Team != UnitTeam.Neutral)
                                        targetList.Add(unit);
                    return true;
                }, this.Caster.Position, this.AoERange);   
                
                return true;
            }
            return false;
        }


        public override void GetPreloadData(PreloadData data)
        {
            base.GetPreloadData(data);

            // Preloads the hit effect and the "LightBomb" sound that Tick plays, so the first hit
            // does not load them mid-fight.
            data.AddEffect(EffectName, 3);
            data.AddSound("LightBomb");
        }


        public override void LoadFromXml(Delta.Utilities.Xml.XmlNode node, Delta.Utilities.Xml.XmlInfo info)
        {
            base.LoadFromXml(node, info);

            // The value is read only in static mode, but SaveToXml writes it in every mode.
            if (info.Mode == LoadSaveMode.StaticMode)
            {
                this.markedEnemiesDamage = float.Parse(node.GetAttribute(MarkedEnemiesDamageProperty), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
            }
        }


        public override Delta.Utilities.Xml.XmlNode SaveToXml(Delta.Utilities.Xml.XmlNode parentNode, Delta.Utilities.Xml.XmlInfo info)
        {
            var node = base.SaveToXml(parentNode, info);
            node.AddAttribute(MarkedEnemiesDamageProperty, this.markedEnemiesDamage.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat));

            return node;
        }
    }
}
