/*
 * Slows and lightly knocks back every enemy around the caster at the moment of casting. The slow
 * percentage is tunable and comes from gameplay defaults and XML. The constructor starts it at 80,
 * then copies the value from the default object if one exists, and LoadFromXml may replace it in
 * static mode. Activate centres on the caster and gives each qualifying unit its own
 * MoveSpeedReductionBuff for the skill's Duration.
 */
using System.ComponentModel;
using System.Globalization;
using Delta.UserInterface.I18n;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Delta.Utilities.Xml;
using Soulcraft.AttributeModifiers.AttributeBuffs;
using Soulcraft.AttributeModifiers.SpellBuffs;
using Soulcraft.Effects;
using Soulcraft.Engine;
using Soulcraft.Entities;
using Soulcraft.Entities.Units;
using Soulcraft.Equipment;
using Soulcraft.Level;

namespace Soulcraft.Skills.ActiveSkills.PlayerSkills.Angel.ArmorSkills
{
    public class HolyLightSkill : ActiveSkill
    {
        #region Constants

        private const string MoveSpeedReductionPercentageProperty = "MoveSpeedReductionPercentage";

        #endregion

        #region Properties

        /// <summary>
        /// The getter reports false whatever the base holds, while the setter still stores the
        /// value in the base class, so code reading IsActive through this type sees the skill as
        /// inactive.
        /// </summary>
        public override bool IsActive
        {
            get
            {
                return false;
            }
            protected set
            {
               base.IsActive = value;
            }
        }

        [CategoryAttribute("Casting"), DescriptionAttribute("Reduces the move speed. 100.0 reduces by 100%")]
        [Browsable(true)]
        public float MoveSpeedReductionPercentage { get; set; }

        #endregion

        #region Init

        public HolyLightSkill() : this(null)
        {            
        }

        public HolyLightSkill(BaseUnit setCaster) : base(TrackingType.HolyLight, "Holy Light", setCaster, EquipmentType.Armor, UnitRace.Angel)
        {
            AnimationName = "LeftHandGesture";
            // Fallback used when GameplayValues has no HolyLightSkill default object for this type
            // name.
            MoveSpeedReductionPercentage = 80;

            HolyLightSkill defaultSkill = GameplayValues.GetDefaultValueObject(GetType().Name) as HolyLightSkill;
            if (defaultSkill != null)
            {
                MoveSpeedReductionPercentage = defaultSkill.MoveSpeedReductionPercentage;
            }
        }

        #endregion

        #region Overrides Inherited

        public override void ActivateEffect()
        {
            base.ActivateEffect();
            EditorEffect.Activate(EffectName, Caster.Position + SoulcraftLevel.EffectOffsetFromGround);
        }

        public override bool Activate(Delta.Utilities.Datatypes.Vector targetPosition, bool direct)
        {
            // Hands the caster's own position to the base, so the cast is always centred on the
            // caster.
            if (base.Activate(Caster.Position, direct))
            {
                Caster.ParentLevel.ForEachEntity2D(delegate(BaseEntity entity)
                {
                    BaseUnit unit = entity as BaseUnit;
                    if (unit != null && unit != Caster)
                    {
                        // Deal damage
                        if (unit.Team != Caster.Team)
                        {
                            if (unit.RecieveFriendlyFire || unit.Team != UnitTeam.Neutral)
                            {
                                // A separate buff per unit, so each enemy's slow runs on its own
                                // for Duration.
                                MoveSpeedReductionBuff buff = new MoveSpeedReductionBuff(Caster, Duration,
                                    MoveSpeedReductionPercentage, "HolyLightDebuff");
                                buff.Activate(unit);
                                SkillHelper.ApplySmallKnockback(Caster, unit, false);
                            }
                        }
                    }
                    return true;
                }, Caster.Position, AoERange);
                return true;
            }
            return false;
        }
        #endregion        

        public override string GetNamePrefix()
        {
            int roll = RandomHelper.RandomInt(1, 5);
            return Localization.Get("skill_holylight_prefix" + roll);
        }

        public override string GetNameSuffix()
        {
            int roll = RandomHelper.RandomInt(1, 5);
            return Localization.Get("skill_holylight_suffix" + roll);
        }

        #region Serialization

        public override void LoadFromXml(XmlNode node, XmlInfo info)
        {
            base.LoadFromXml(node, info);
            // Read only in static mode and only when CheckVersion(18) passes; otherwise the value
            // set in the constructor stays. Parsing uses the invariant culture, so the attribute
            // must use a dot decimal such as 80.5.
            if (info.Mode == LoadSaveMode.StaticMode && info.CheckVersion(18))
            {
                MoveSpeedReductionPercentage = float.Parse(node.GetAttribute(MoveSpeedReductionPercentageProperty, false),
                    CultureInfo.InvariantCulture.NumberFormat);
            }
        }

        public override XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
        {
            XmlNode node = base.SaveToXml(parentNode, info);
            // Written in every mode, using the invariant culture so the number reads back the same
            // way in LoadFromXml.
            node.AddAttribute(MoveSpeedReductionPercentageProperty, MoveSpeedReductionPercentage.ToString(CultureInfo.InvariantCulture.NumberFormat));
            return node;
        }

        #endregion
    }
}
