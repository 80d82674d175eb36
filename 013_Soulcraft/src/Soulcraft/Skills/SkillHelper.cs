/*
 * Static helpers that apply groups of short buffs to units: knockback bursts with an optional
 * interruption, a forward dash for the caster and a small knockup. Each knockback helper creates
 * several KnockbackBuffs with different number pairs. It sets each one up with the same
 * hit-direction options and activates it on the hit unit, so one push is made of several
 * overlapping buffs.
 */
using BralaVan;
using Soulcraft.AttributeModifiers.SpellBuffs;
using Soulcraft.Controller;
using Soulcraft.Effects;
using Soulcraft.Engine;
using Soulcraft.Entities.Units;
using Soulcraft.Helpers;
using Soulcraft.Level;
using Soulcraft.Equipment;
using Soulcraft.Entities;
using Soulcraft.Skills.ActiveSkills.PlayerSkills;
using Delta.Rendering;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Datatypes.Collisions;
using Soulcraft.Quests;

namespace Soulcraft.Skills
{
    public static class SkillHelper
    {
        /// <summary>
        /// hitDirection defaults to the zero vector and hitCenterAsDirection to false;
        /// AngelReviveSkill passes the caster's position as hitDirection.
        /// </summary>
        public static void ApplyBigKnockback(ICaster caster, BaseUnit hitUnit, bool applyKnockback, bool applyInterruption = true, Vector hitDirection = default(Vector), bool hitCenterAsDirection = false)
        {
            if (applyKnockback)
            {
                // Six buffs: their second arguments grow from 0.05 to 0.6, while the third
                // argument rises to 4.10 and then falls to 1.0.
                var knockbackBuff = new KnockbackBuff(caster, 0.05f, 3.2f);
                knockbackBuff.Setup(hitDirection, hitCenterAsDirection);
                knockbackBuff.Activate(hitUnit);
                knockbackBuff = new KnockbackBuff(caster, 0.1f, 4.10f);
                knockbackBuff.Setup(hitDirection, hitCenterAsDirection);
                knockbackBuff.Activate(hitUnit);
                knockbackBuff = new KnockbackBuff(caster, 0.3f, 3.5f);
                knockbackBuff.Setup(hitDirection, hitCenterAsDirection);
                knockbackBuff.Activate(hitUnit);
                knockbackBuff = new KnockbackBuff(caster, 0.4f, 2.8f);
                knockbackBuff.Setup(hitDirection, hitCenterAsDirection);
                knockbackBuff.Activate(hitUnit);
                knockbackBuff = new KnockbackBuff(caster, 0.5f, 1.8f);
                knockbackBuff.Setup(hitDirection, hitCenterAsDirection);
                knockbackBuff.Activate(hitUnit);
                knockbackBuff = new KnockbackBuff(caster, 0.6f, 1.0f);
                knockbackBuff.Setup(hitDirection, hitCenterAsDirection);
                knockbackBuff.Activate(hitUnit);
            }

            if (applyInterruption)
            {
                // The 0.6 here matches the largest second argument among the six knockback buffs.
                var interupptionBuff = new InteruptionBuff(caster, 0.6f, "", true);
                interupptionBuff.Activate(hitUnit);
            }

        }

        public static void ApplySmallKnockback(ICaster caster, BaseUnit hitUnit, bool applyKnockback, bool applyInterruption = true, Vector hitDirection = default(Vector), bool hitCenterAsDirection = false)
        {
            if (applyKnockback)
            {
                // Three buffs with second arguments from 0.05 to 0.3, and a lower peak than
                // ApplyBigKnockback (3.5 against 4.10).
                var knockbackBuff = new KnockbackBuff(caster, 0.05f, 2.5f);
                knockbackBuff.Setup(hitDirection, hitCenterAsDirection);
                knockbackBuff.Activate(hitUnit);
                knockbackBuff = new KnockbackBuff(caster, 0.1f, 3.5f);
                knockbackBuff.Setup(hitDirection, hitCenterAsDirection);
                knockbackBuff.Activate(hitUnit);
                knockbackBuff = new KnockbackBuff(caster, 0.3f, 1.0f);
                knockbackBuff.Setup(hitDirection, hitCenterAsDirection);
                knockbackBuff.Activate(hitUnit);
            }
            // Passing applyKnockback as false applies only the interruption.
            if (applyInterruption)
            {
                var interupptionBuff = new InteruptionBuff(caster, 0.3f, "", true);
                interupptionBuff.Activate(hitUnit);
            }
        }

        /// <summary>
        /// Dashes the caster forward for 0.1 s, about three units.
        /// </summary>
        public static void ApplySmallDashForward(ICaster caster)
        {
            // The buff is built for, and applied to, caster.Unit rather than a hit unit.
            var dashForwardBuff = new DashForwardBuff(caster.Unit, 0.1f, 30.0f);
            dashForwardBuff.Activate(caster.Unit);
        }

        public static void ApplySmallKnockup(ICaster caster, BaseUnit hitUnit)
        {
            // The variable holds a KnockupBuff; unlike the knockback helpers, this adds no
            // interruption.
            var interupptionBuff = new KnockupBuff(caster, 0.1f, 12.0f);
            interupptionBuff.Activate(hitUnit);
        }

    }
}
