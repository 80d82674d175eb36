/*
 * Configures the golem's melee skill on MeeleSkill with its own tracking type and name and a
 * hidden charge material. Unlike the other melee skills in this folder it sets no animation or
 * sounds, so it keeps whatever MeeleSkill provides.
 */
using Delta.Utilities.Xml;
using Soulcraft.Engine;
using Soulcraft.Entities.Units;
using Soulcraft.Equipment;

namespace Soulcraft.Skills.ActiveSkills.EnemySkills.Demon
{
    public class GolemMeeleSkill : MeeleSkill
    {
        #region Constructor

        /// <summary>
        /// Default constructor.
        /// </summary>
        public GolemMeeleSkill()
            : this(null)
        {
            
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="setCaster">Caster</param>
        public GolemMeeleSkill(BaseUnit setCaster)
            : base(TrackingType.GolemMeele, "GolemMeeleSkill", setCaster, UnitRace.None)
        {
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
