/*
 * Implements a self-destruct area attack centred on the caster, whatever target is requested. A
 * visual effect, an optional physics impulse and a screen shake run first. Then magical damage
 * goes to units within AoERange of the caster. Last, the caster's unit takes physical damage above
 * its maximum health.
 */
using Delta.PhysicsEngine;
using Delta.Utilities.Datatypes;
using Soulcraft.Effects;
using Soulcraft.Engine;
using Soulcraft.Entities;
using Soulcraft.Entities.Units;
using Soulcraft.Equipment;
using Soulcraft.Level;

namespace Soulcraft.Skills.ActiveSkills.EnemySkills.Demon
{
    public class ExplodeSkill : ActiveSkill
    {
        #region Constructor

        /// <summary>
        /// Default constructor.
        /// </summary>
        public ExplodeSkill()
            : this(null)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="setCaster">Caster</param>
        public ExplodeSkill(BaseUnit setCaster)
            : base(TrackingType.Explode, "Explode", setCaster, EquipmentType.Amulet, UnitRace.None)
        {
            HideChargeMaterial = true;
        }

        #endregion Constructor

        #region Activate

        public override bool Activate(Vector targetPosition, bool direct)
        {
            // The incoming targetPosition is ignored, and base.Activate receives the caster's own
            // position.
            if (base.Activate(Caster.Position, direct))
            {
                EditorEffect.Activate(EffectName, Caster.Position);

                // The physics explosion is applied only when Setup.HdPhysics is enabled.
                if (Setup.HdPhysics)
                {
                    Physics.ApplyExplosion(Caster.Position, 50);
                }
                SoulcraftLevel.AddShake(1.0f, MediumShake, 2.0f);
                // The area query is centred on the caster.
                Caster.ParentLevel.ForEachEntity2D((entity) =>
                {
                    BaseUnit unit = entity as BaseUnit;
                    if (unit != null)
                    {
                        // The caster itself is skipped unless SelfDamage is set.
                        if (unit != Caster || SelfDamage)
                        {
                            // Units on the player team are hit only if RecieveFriendlyFire is set,
                            // while units of any other team are always hit.
                            if (unit.RecieveFriendlyFire || unit.Team != UnitTeam.Player)
                            {
                                unit.TakeDamage(Caster, new Damage(Caster.Level, Damage, this, ArmorModifiers, DamageType.Magical), true);
                            }
                        }
                    }
                    return true;
                }, Caster.Position, AoERange);

                // The caster unit then takes physical damage of MaxHealth + 1, for example 201 for
                // a 200-health unit, with no attacker passed. If Unit is null this step is
                // skipped.
                BaseUnit casterUnit = Caster.Unit;
                if (casterUnit != null)
                {
                    casterUnit.TakeDamage(null, new Damage(Caster.Level, casterUnit.MaxHealth + 1, this, ArmorModifiers, DamageType.Physical), true);
                }
                return true;
            }
            return false;
        }
        #endregion Activate

        #region GetNamePrefix

        public override string GetNamePrefix()
        {
            return "";
        }
        #endregion GetNamePrefix

        #region GetNameSuffix

        public override string GetNameSuffix()
        {
            return "";
        }
        #endregion GetNameSuffix
    }
}
