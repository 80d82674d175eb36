/*
 * A bomb carried by a unit that goes off on the first hit that unit takes. The blast damages and
 * slows living enemies of the caster within AoERange of the target and plays a sound scaled by the
 * player's distance. It also stuns the target for a time reduced by tenacity, swaps the current
 * effect for an explosion effect and deactivates the buff. The incoming hit passes through
 * unchanged. Damage and AoERange are public and are not filled by either constructor, so the
 * creator must set them.
 */
using Delta.Utilities.Datatypes;
using Delta.Utilities.Xml;
using Soulcraft.AttributeModifiers.AttributeBuffs;
using Soulcraft.Effects;
using Soulcraft.Engine;
using Soulcraft.Entities;
using Soulcraft.Entities.Units;
using Soulcraft.Level;
using Soulcraft.Skills;

namespace Soulcraft.AttributeModifiers.SpellBuffs
{
    public class LightBombBuff : BaseBuff
    {
        #region Fields (4)

        public Damage Damage; 
        public float AoERange;
        private bool exploded;
        private ActiveSkill castingSkill;

        #endregion Fields 

        #region Constructors (2)

        public LightBombBuff()
            : base("LightBomb", null, 0.0f, 0.0f, "", true, SoulcraftLevel.EffectOffsetFromGround)
        {
            // Lifts the effect one unit along Z.
            EffectOffset = Vector.UnitZ;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LightBombBuff"/> class.
        /// </summary>
        /// <param name="setCaster">The set caster.</param>
        /// <param name="setDuration">The set duration.</param>
        /// <param name="setPercentage">The set percentage.</param>
        /// <param name="setEffectName">Name of the set effect.</param>
        /// <param name="setCastingSkill">The set casting skill.</param>
        public LightBombBuff(ICaster setCaster, float setDuration, float setPercentage, string setEffectName, ActiveSkill setCastingSkill)
            : base("Bleed", setCaster, setDuration, setPercentage, setEffectName, true, Vector.Zero)
        {
            EffectOffset = Vector.UnitZ;
            
            castingSkill = setCastingSkill;
        }

        #endregion Constructors 

        #region Methods (2)

        public override bool Activate(BaseUnit target)
        {   
            // Cleared on every activation so a reused instance can explode again.
            exploded = false;

            return base.Activate(target);
        }

        public override Damage TakeDamage(ICaster dealer, Damage damage)
        {
            if (!exploded)
            {
                // Set before any damage is dealt, so any later TakeDamage call on this buff,
                // during or after the blast, does nothing.
                exploded = true;

                // Deal damage to all enemies close to target.
                if (Caster.ParentLevel != null && Target != null)
                {
                    Caster.ParentLevel.ForEachEntity2D(delegate(BaseEntity entity)
                    {
                        // Affect only enemies.
                        BaseUnit enemy = entity as BaseUnit;

                        // A unit is hit only if it is alive, is not the caster, is not the bomb
                        // carrier (who gets the stun instead) and is on a different team from the
                        // caster.
                        if (enemy != null && enemy != Caster && enemy.Health > 0 && enemy != Target && enemy.Team != Caster.Team)
                        {
                            // Neutral units are spared unless they accept friendly fire.
                            if (enemy.RecieveFriendlyFire || enemy.Team != UnitTeam.Neutral)
                            {
                                // Every enemy hit takes the same Damage instance.
                                enemy.TakeDamage(Caster, Damage, true);

                                // Each enemy hit also gets its own MoveSpeedReductionBuff, built
                                // with 3.0 and 50.0 and no effect name.
                                MoveSpeedReductionBuff slow = new MoveSpeedReductionBuff(Caster, 3.0f, 50.0f, "");

                                slow.Activate(enemy);
                            }
                        }

                        return true;

                    }, Target.Position, AoERange);

                    // The sound is played only when the level has a player; its volume comes from
                    // the player's distance to the target.
                    if (Caster.ParentLevel.Player != null)
                    {
                        Sound.Play("LightBomb", Sound.GetVolume(Caster.ParentLevel.Player.Position, Target.Position));
                    }
                }
                
                // Stun the one that we hit.
                if (Target != null)
                {
                    // The stun lasts 2 scaled by one minus tenacity. Tenacity 0.25 gives 1.5, and
                    // tenacity 1 gives 0.
                    StunningBuff stun = new StunningBuff(Caster, 2.0f * (1.0f - Target.Tenacity), "Stun");

                    stun.Activate(Target);

                    // The carried effect is stopped before the explosion effect starts at the head
                    // bone or position, plus the offset.
                    if (CurrentEffect != null)
                    {
                        CurrentEffect.Deactivate();
                    }

                    EditorEffect.Activate("LightBombExplode", AttachToHeadbone ? Target.HeadBoneMatrix.Translation + EffectOffset: Target.Position + EffectOffset );
                }

                // The buff removes itself once it has exploded.
                this.Deactivate();
            }

            // The hit that triggered the blast is returned unmodified.
            return damage;
        }

        #endregion Methods 
    }
}
