/*
 * Defines a melee attack with a fixed attack animation, fixed activation and hit sounds, and the
 * charge material hidden. All behaviour, XML loading included, is left to MeeleSkill, and the name
 * prefix and suffix are empty.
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
    public class AbnominationAttackSkill : MeeleSkill
    {
        public AbnominationAttackSkill()
            : this(null)
        {
            
        }

        public AbnominationAttackSkill(BaseUnit setCaster)
            : base(TrackingType.AbnominationAttack, "AbnominationAttack", setCaster, UnitRace.None)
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

        /// <summary>
        /// Only forwards to the base loader; nothing extra is read from the XML here.
        /// </summary>
        public override void LoadFromXml(XmlNode node, XmlInfo info)
        {
            base.LoadFromXml(node, info);
        }
    }
}
