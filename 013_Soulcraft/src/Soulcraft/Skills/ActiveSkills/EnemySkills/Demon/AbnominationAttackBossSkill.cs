/*
 * Defines a boss melee attack with a fixed attack animation, fixed activation and hit sound names,
 * and the charge material hidden. All behaviour, including XML loading, comes from MeeleSkill, and
 * the name prefix and suffix are empty.
 */
using Soulcraft.Entities;
using Soulcraft.Entities.Units;
using Soulcraft.Engine;
using Soulcraft.Equipment;
using Delta.Rendering.Models;
using BralaVan;
using Delta.Utilities.Xml;
using Soulcraft.Skills;
using Soulcraft.Helpers;
using Soulcraft.Entities.Projectiles;
using Delta.Utilities.Datatypes;

namespace Soulcraft.Skills.ActiveSkills.EnemySkills.Demon
{
    public class AbnominationAttackBossSkill : MeeleSkill
    {
        public AbnominationAttackBossSkill()
            : this(null)
        {
            
        }

        /// <summary>
        /// Differs from AbnominationAttackSkill only in its tracking type and skill name.
        /// </summary>
        public AbnominationAttackBossSkill(BaseUnit setCaster)
            : base(TrackingType.AbnominationAttackBoss, "AbnominationAttackBoss", setCaster, UnitRace.None)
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
            base.LoadFromXml(node, info);
        }
    }
}
