/*
 * A melee boss attack whose hit handling and timing all come from MeeleSkill. It only sets the
 * animation, the activate and hit sound names, and hides the charge material.
 */
using Delta.Utilities.Xml;
using Soulcraft.Effects;
using Soulcraft.Entities.Units;

namespace Soulcraft.Skills.ActiveSkills.EnemySkills.Demon
{
    public class ShadowManAttackBossSkill : MeeleSkill
    {
        public ShadowManAttackBossSkill()
            : this(null)
        {
        }

        public ShadowManAttackBossSkill(BaseUnit setCaster)
            : base(TrackingType.ShadowManAttackBoss, "ShadowManAttackBoss", setCaster, UnitRace.None)
        {
            AnimationName = "Attack";

            SoundActivateName = "wpn_emit_axemaster_throw";
            SoundHitName = "wpn_hit_steel_flesh_1";

            HideChargeMaterial = true;
        }

        public override string GetNamePrefix()
        {
            return "";
        }

        public override string GetNameSuffix()
        {
            return "";
        }

        public override void LoadFromXml(XmlNode node, XmlInfo info)
        {
            // Loading adds nothing of its own and hands the whole node to MeeleSkill.
            base.LoadFromXml(node, info);
        }
    }
}
