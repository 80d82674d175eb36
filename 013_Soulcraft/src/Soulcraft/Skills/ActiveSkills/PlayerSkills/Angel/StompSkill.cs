/*
 * Runs the stomp skill, which strikes every stunable, living unit around its caster instead of at
 * the chosen target. Activate first lets the base skill validate the cast, then plays a camera
 * zoom and shake, an effect and an optional physics explosion. It then stuns and damages every
 * other unit within AoERange. ReducingPercentage is not used by Activate; it is only filled from
 * the gameplay default object and written or read in XML static mode. GetPreloadData registers the
 * effects Activate relies on, including the same "Stun" name passed to each StunningBuff.
 */
using System.ComponentModel;
using System.Globalization;
using Soulcraft.AttributeModifiers.SpellBuffs;
using Soulcraft.Effects;
using Soulcraft.Engine;
using Soulcraft.Entities;
using Soulcraft.Entities.Units;
using Soulcraft.Equipment;
using Soulcraft.I18n;
using Soulcraft.Level;
using BralaVan;
using Delta.PhysicsEngine;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Delta.Utilities.Xml;

namespace Soulcraft.Skills.ActiveSkills.PlayerSkills.Angel
{
    /// <summary>
    /// The stomp skill.
    /// </summary>
    public class StompSkill : ActiveSkill
    {
        #region Render Properties

        /// <summary>
        /// XML attribute name under which ReducingPercentage is saved and loaded, so SaveToXml and
        /// LoadFromXml must share it.
        /// </summary>
        private const string ReducingPercentageProperty = "ReducingPercentage";

        /// <summary>
        /// The amount of slow the buff gives.
        /// </summary>
        [Description("The amount of slow the buff gives.")]
        [Browsable(true)]
        [Category("Utility")]
        public float ReducingPercentage
        {
            get;
            set;
        }

        #endregion Render Properties

        #region Constructor

        /// <summary>
        /// Creates the skill with no caster, through the same setup path as the other constructor.
        /// </summary>
        public StompSkill()
            : this(null)
        {
        }

        public StompSkill(BaseUnit setCaster)
            : base("Stomp", setCaster, EquipmentType.Armor, UnitRace.Angel)
        {
            AnimationName = "Stomp";
            UIMaterialName = "SkillStomp";
            // initialize the values for the renderEditor as a fallback.
            var fallback = Engine.GameplayValues.GetDefaultValueObject(GetType().Name) as StompSkill;
            if (fallback != null)
            {
                this.ReducingPercentage = fallback.ReducingPercentage;
            }
        }

        #endregion Constructor

        #region methods

        /// <summary>
        /// Activate this skill.
        /// </summary>
        /// <param name="targetPosition">The position the skill is suppose to activate.</param>
        /// <returns>True if it was activated succesfully.</returns>
        public override bool Activate(Vector targetPosition)
        {
            // The base activation is centred on the caster's position, so targetPosition is
            // ignored; a refusal there stops the whole skill before any effect or damage.
            var activated = base.Activate(Caster.Position);
            if (!activated)
                return false;

            const float smoothTime = 0.05f;
            SoulcraftLevel.AddZoom(Duration, 5f, smoothTime, 0.95f);
            SoulcraftLevel.AddShake(0.5f, 0.5f, 2f);
            EditorEffect.Activate(EffectName, Caster.Position + SoulcraftLevel.EffectOffsetFromGround);

            // The physics explosion is only applied when the HD physics setup is on; the stun and
            // damage below do not depend on it.
            if (Setup.HdPhysics)
            {
                Physics.ApplyExplosion(Caster.Position, 100);
            }

            var level = Caster.ParentLevel;
            level.ForEachEntity2D(
                (entity) =>
                {
                    var unit = entity as BaseUnit;
                    // Skips non-units, the caster itself, units with no health left and units that
                    // cannot be stunned.
                    if (unit != null && unit != this.Caster &&
                        unit.Health > 0 && unit.Stunable)
                    {
                        // The stun is applied before the damage, so the unit is already stunned
                        // when TakeDamage runs; 3.6f is passed as the buff's duration argument.
                        var buff = new StunningBuff(Caster, 3.6f, "Stun");
                        buff.Activate(unit);
                        unit.TakeDamage(Caster,
                                        new Damage(this.Level, Damage, this,
                                                   ArmorModifiers, 
                                                   DamageType.Magical));
                    }
                    // The callback returns true for every entity, whether or not it was affected.
                    return true;
                }, Caster.Position, AoERange);

            return true;
        }

        public override string GetNamePrefix()
        {
            // The random number is appended to the localisation key, so a roll of 3 looks up
            // "skill_warstomp_prefix3".
            var rand = RandomHelper.RandomInt(1, 5);

            return Language.Get("skill_warstomp_prefix" + rand);
        }

        /// <summary>
        /// Gets the name suffix.
        /// </summary>
        /// <returns>The name suffix.</returns>
        public override string GetNameSuffix()
        {
            // Works like GetNamePrefix, but picks from the suffix keys.
            var rand = RandomHelper.RandomInt(1, 5);

            return Language.Get("skill_warstomp_suffix" + rand);
        }

        public override void GetPreloadData(PreloadData data)
        {
            base.GetPreloadData(data);
            data.AddEffect(EffectName, 1);
            data.AddEffect("Stun", 1);
        }

        public override XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
        {
            var node = base.SaveToXml(parentNode, info);

            // ReducingPercentage is only written in static mode, using invariant culture so the
            // decimal separator does not depend on the machine's locale.
            if (info.Mode == LoadSaveMode.StaticMode)
            {
                node.AddAttribute(
                    ReducingPercentageProperty,
                    ReducingPercentage.ToString(CultureInfo.InvariantCulture.NumberFormat));
            }
            return node;
        }

        public override void LoadFromXml(XmlNode node, XmlInfo info)
        {
            base.LoadFromXml(node, info);

            // Must match SaveToXml: float.Parse uses the same invariant culture and throws if the
            // stored text is not a number.
            if (info.Mode == LoadSaveMode.StaticMode)
            {
                ReducingPercentage = float.Parse(
                    node.GetAttribute(
                    ReducingPercentageProperty, false),
                    CultureInfo.InvariantCulture.NumberFormat);
            }
        }

        #endregion methods
    }
}
