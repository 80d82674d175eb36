/*
 * Configures Lucifer's attack as a MeeleSkill with its tracking type and name, attack animation,
 * activation and hit sounds, and a hidden charge material. Its overrides return empty name parts
 * and leave XML loading to the base class.
 */
using Delta.Utilities.Xml;
using Soulcraft.Engine;
using Soulcraft.Entities.Units;
using Soulcraft.Equipment;

namespace Soulcraft.Skills.ActiveSkills.EnemySkills.Demon
{
    public class LuciferAttackSkill : MeeleSkill
    {
        #region Constructor

        /// <summary>
        /// Default constructor.
        /// </summary>
        public LuciferAttackSkill()
            : this(null)
        {
            
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="setCaster">Caster</param>
        public LuciferAttackSkill(BaseUnit setCaster)
            : base(TrackingType.LuciferAttack, "LuciferAttack", setCaster, UnitRace.None)
        {
            AnimationName = "Attack";
            SoundActivateName = "wpn_emit_axemaster_throw";
            SoundHitName = "wpn_hit_steel_flesh_1";

            HideChargeMaterial = true;
        }
        #endregion Constructor
		
		#region GetNamePrefix
        /// <summary>
        /// The empty prefix and suffix add nothing to the displayed name.
        /// </summary>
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

        #region LoadFromXml
        /// <summary>
        /// Only forwards to the base loader, so loading behaves exactly as in MeeleSkill.
        /// </summary>
        public override void LoadFromXml(XmlNode node, XmlInfo info)
        {
            base.LoadFromXml(node, info);
        }
        #endregion LoadFromXml
    }
}
