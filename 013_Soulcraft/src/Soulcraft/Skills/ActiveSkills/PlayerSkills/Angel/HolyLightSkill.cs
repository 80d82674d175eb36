/*
 * Defines an Angel armor skill that, when it fires, plays an effect and a camera zoom at the
 * caster and gives every other unit within AoERange its own move-speed reduction buff. The slow
 * strength starts at 80, can be replaced by a gameplay default object for this type, and is read
 * from and written to XML under one attribute name. The target position passed to Activate is not
 * used, because the skill always centres on the caster.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Delta;
using Delta.Rendering.Enums;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Delta.Utilities.Xml;
using Soulcraft.AttributeModifiers.AttributeBuffs;
using Soulcraft.Effects;
using Soulcraft.Engine;
using Soulcraft.Entities.Units;
using Soulcraft.Equipment;
using Soulcraft.I18n;
using Soulcraft.Level;
using Soulcraft.Network;

namespace Soulcraft.Skills.ActiveSkills.PlayerSkills.Angel
{
    /// <summary>
    /// Cast a holy light that slows down surrounding units
    /// </summary>
	public class HolyLightSkill : ActiveSkill
    {
        /// <summary>
        /// Shared by LoadFromXml and SaveToXml so that both read and write the same attribute name.
        /// </summary>
        private const string MoveSpeedReductionPercentageProperty = "MoveSpeedReductionPercentage";

        /// <summary>
        /// The getter always returns false, whatever the setter has stored in the base property.
        /// </summary>
        public override bool IsActive
        {
            get { return false; }
            protected set { base.IsActive = value; }
        }

        /// <summary>
        /// These ComponentModel attributes show the property in a property grid under "Casting".
        /// The value is a percentage, so the default of 80 means an 80 percent slowdown.
        /// </summary>
        [Browsable(true)]
        [Description("Reduces the move speed. 100.0 reduces by 100%")]
        [Category("Casting")]
        public float MoveSpeedReductionPercentage { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public HolyLightSkill()
            : this(null)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="setCaster">skill caster</param>
        public HolyLightSkill(BaseUnit setCaster)
            : base("Holy Light", setCaster, EquipmentType.Armor, UnitRace.Angel)
        {
            UIMaterialName = "SkillHolyLight";

            // This fallback is kept only when GameplayValues has no HolyLightSkill default object.
            // If it has one, the next lines copy its value over this one.
            MoveSpeedReductionPercentage = 80f;

            var values = GameplayValues.GetDefaultValueObject(GetType().Name) as HolyLightSkill;

            if (values != null)
            {
                MoveSpeedReductionPercentage = values.MoveSpeedReductionPercentage;
            }
        }

        public override bool Activate(Vector targetPosition)
        {
            // base.Activate gets the caster's position rather than targetPosition, so its checks
            // and effects work on the caster's spot. When it returns false, nothing below runs and
            // Activate returns false.
            if (base.Activate(Caster.Position))
            {
                EditorEffect.Activate(EffectName, Caster.Position + SoulcraftLevel.EffectOffsetFromGround);

                SoulcraftLevel.AddZoom(Duration, 0.7f, Duration * LightShake, Duration * LightShake);

                var level = Caster.ParentLevel;

                // Visits the entities within AoERange of the caster. Every BaseUnit other than the
                // caster gets a new buff instance, so each target's slow runs for Duration on its
                // own. The callback returns true for every entity, buffed or not.
                level.ForEachEntity2D(entity =>
                {
                    var unit = entity as BaseUnit;

                    if (unit != null && unit != Caster)
                    {
                        var buff = new MoveSpeedReductionBuff(Caster, Duration, MoveSpeedReductionPercentage, "HolyLightDebuff");

                        buff.Activate(unit);
                    }

                    return true;
                }, Caster.Position, AoERange);

                return true;
            }

            return false;
        }

        public override string GetNamePrefix()
        {
            int prefixVersion = RandomHelper.RandomInt(1, 5);

            return Language.Get("skill_holylight_prefix" + prefixVersion);
        }

        public override string GetNameSuffix()
        {
            int suffixVersion = RandomHelper.RandomInt(1, 5);

            return Language.Get("skill_holylight_suffix" + suffixVersion);
        }

        public override void LoadFromXml(XmlNode node, XmlInfo info)
        {
            base.LoadFromXml(node, info);

            if (info.Mode == LoadSaveMode.StaticMode && info.CheckVersion(18))
            {
                // InvariantInfo makes "80.5" parse the same on any locale. A malformed attribute
                // makes Single.Parse throw. The value is read only in static mode and when
                // CheckVersion(18) passes.
                MoveSpeedReductionPercentage = Single.Parse(node.GetAttribute(MoveSpeedReductionPercentageProperty, false), NumberFormatInfo.InvariantInfo);
            }
        }


        public override XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
        {
            var result = base.SaveToXml(parentNode, info);

            // Written on every save, with the same invariant format that LoadFromXml parses.
            result.AddAttribute(MoveSpeedReductionPercentageProperty, MoveSpeedReductionPercentage.ToString(NumberFormatInfo.InvariantInfo));

            return result;
        }
    }
}
