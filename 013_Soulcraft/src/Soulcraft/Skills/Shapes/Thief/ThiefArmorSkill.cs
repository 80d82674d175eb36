/*
 * Two-stage armor skill built around a single MarkBuff. When no marked enemy exists anywhere in
 * the level, activation adds half the energy cost back, marks one random enemy within AoERange,
 * deals a quarter of Damage and interrupts it. When a marked enemy exists, activation strips its
 * marks, plays the "SwordOfDamocles" effect, deals full Damage and stuns it. GetMarkedUnit decides
 * both the stage and which activation sound plays.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Soulcraft.Effects;
using Soulcraft.Engine;
using Soulcraft.Entities.Units;
using Soulcraft.Equipment;
using Soulcraft.Level;
using Soulcraft.AttributeModifiers.SpellBuffs;
using Delta.Utilities.Datatypes;

namespace Soulcraft.Skills.Shapes.Thief
{
    public class ThiefArmorSkill : ActiveSkill
    {
        /// <summary>
        /// When a mark is present, the second stage plays the deactivate sound as its activation
        /// sound; PlayDeactivateSound is emptied so that sound is not played again elsewhere.
        /// </summary>
        public override string SoundActivateName 
        {
            get
            {
                var markedUnit = GetMarkedUnit();
                if (markedUnit == null)
                    return base.SoundActivateName;

                return SoundDeactivateName;
            }
        }


        public ThiefArmorSkill()
            : this(null)
        {

        }

        public ThiefArmorSkill(BaseUnit setCaster)
            : base(BaseSkill.TrackingType.Armor, "ThiefArmorSkill", setCaster, EquipmentType.Armor, Soulcraft.Entities.Units.UnitRace.Angel)
        {
            AnimationName = "AttackB3";
        }


        public override void ActivateEffect()
        {
            base.ActivateEffect();

            // Skips the effect when EffectName is the empty string.
            if (!EffectName.Equals(""))
                EditorEffect.Activate(EffectName, Caster.Position + SoulcraftLevel.EffectOffsetFromGround);
        }


        public override bool Activate(Vector position, bool direct)
        {
            // The energy check comes first, but the mark or strike is applied before base.Activate
            // runs, so base.Activate returning false does not undo it.
            if (Caster.Energy >= EnergyCost)
            {
                var markedUnit = GetMarkedUnit();
                if (markedUnit == null)
                {
                    // Example: EnergyCost 20 adds 10 energy back before marking.
                    Caster.IncreaseEnergy(EnergyCost * 0.5f);
                    MarkRandomEnemy();
                }
                else
                {
                    // Every MarkBuff on the unit is deactivated, so the next activation starts
                    // again from the marking stage.
                    foreach (var modifier in markedUnit.ActiveBuffs)
                    {
                        if (modifier is MarkBuff)
                        {
                            modifier.Deactivate();
                        }
                    }
                    
                    EditorEffect.Activate("SwordOfDamocles", markedUnit.Position + SoulcraftLevel.EffectOffsetFromGround);
                    
                    markedUnit.TakeDamage(Caster, new Damage(Caster.Level, Damage, this, ArmorModifiers, DamageType.Magical), true);
                    var stunEffect = new StunningBuff(Caster, 2.5f, "Stun");
                    stunEffect.Activate(markedUnit);
                }

                return base.Activate(Caster.Position, direct);
            }
            else
                return false;
        }


        private void MarkRandomEnemy()
        {
            var listOfUnits = new List<BaseUnit>();
            this.Caster.ParentLevel.ForEachEntity2D(delegate(Entities.BaseEntity entity)
            {
                BaseUnit unit = entity as BaseUnit;

                if (unit != null)
                    if (unit != this.Caster)
                        if (!unit.IsDead)
                            if (unit.Team != this.Caster.Team)
                                if (unit.RecieveFriendlyFire || unit.Team != UnitTeam.Neutral)
                                    listOfUnits.Add(unit);
                return true;
            }, this.Caster.Position, this.AoERange);

            // With no valid enemy in range nothing is marked, yet Activate still goes on to
            // base.Activate.
            if (listOfUnits.Count == 0)
                return;

            // Bounds are 0 and Count - 1; with 3 candidates this is RandomInt(0, 2).
            var index = Delta.Utilities.Helpers.RandomHelper.RandomInt(0, listOfUnits.Count - 1);
            var markBuff = new MarkBuff();
            markBuff.Setup("SwordOfDamoclesMark");
            markBuff.Activate(listOfUnits[index]);

            listOfUnits[index].TakeDamage(Caster, new Damage(Caster.Level, Damage * 0.25f, this, ArmorModifiers, DamageType.Magical), true);
            new InteruptionBuff(Caster, 0.7f, "", true).Activate(listOfUnits[index]);
        }

        /// <summary>
        /// Left empty on purpose; see SoundActivateName.
        /// </summary>
        protected override void PlayDeactivateSound()
        {
        }

        /// <summary>
        /// Scans the whole level, not only AoERange, and returns null without a caster or level, as
        /// with the parameterless constructor. If several units are marked, the result is the last
        /// one the callback sees.
        /// </summary>
        private BaseUnit GetMarkedUnit()
        {
            BaseUnit markedTarget = null;

            if (this.Caster == null || this.Caster.ParentLevel == null)
                return markedTarget;

            this.Caster.ParentLevel.ForEachEntity(delegate(Entities.BaseEntity entity)
            {
                BaseUnit unit = entity as BaseUnit;

                if (unit != null)
                    if (unit != this.Caster)
                        if (!unit.IsDead)
                            if (unit.Team != this.Caster.Team)
                                if (unit.RecieveFriendlyFire || unit.Team != UnitTeam.Neutral)
                                {
                                    bool hasMarkBuff = unit.ActiveBuffs.Any(modifier => modifier is MarkBuff);
                                    if (hasMarkBuff)
                                    {
                                        markedTarget = unit;
                                        return true;
                                    }
                                }
                return true;
            });
            return markedTarget;
        }


        public override void GetPreloadData(PreloadData data)
        {
            base.GetPreloadData(data);

            // Preloads the strike effect used by the second stage.
            data.AddEffect("SwordOfDamocles", 1);
        }


    }
}
