using Delta.Utilities;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Xml;

namespace Soulcraft.AI.States.Enemies.PlayerBoss
{
    /// <summary>
    /// Defines attributes used by AI states for a player boss. 
    /// </summary>
    public class AIHeroProperties : IXmlSavable
    {
        #region Constants

        /// <summary>
        /// The hero AI info keyword.
        /// </summary>
        public const string HeroAIInfoKeyword = "AIHeroProperties";

        /// <summary>
        /// The keyword representing the tenacity bonus value.
        /// </summary>
        private const string TenacityBonusKeyword = "TenacityBonus";

        /// <summary>
        /// The keyword representing the turn speed factor value.
        /// </summary>
        private const string TurnSpeedFactorKeyword = "TurnSpeedFactor";

        /// <summary>
        /// The keyword representing the aggressive charge chance value.
        /// </summary>
        private const string AggressiveChargeChanceKeyword = "AggressiveChargeChance";

        /// <summary>
        /// The keyword representing the preferred approach distance value.
        /// </summary>
        private const string PreferredApproachDistanceKeyword = "PreferredApproachDistance";

        /// <summary>
        /// The keyword representing the acceleration time value.
        /// </summary>
        private const string AccelerationTimeKeyword = "AccelerationTime";

        /// <summary>
        /// The keyword representing the maximum speed factor value.
        /// </summary>
        private const string MaxSpeedFactorKeyword = "MaxSpeedFactor";

        /// <summary>
        /// The keyword representing the interrupt resist chance value.
        /// </summary>
        private const string InterruptResistKeyword = "InterruptResistChance";

        /// <summary>
        /// The keyword representing the damage scale value.
        /// </summary>
        private const string DamageScaleKeyword = "DamageScale";

        /// <summary>
        /// The keyword representing the health scale value.
        /// </summary>
        private const string HealthScaleKeyword = "HealthScale";

        /// <summary>
        /// The keyword representing the evade chance close value.
        /// </summary>
        private const string EvadeChanceCloseKeyword = "EvadeChanceClose";

        /// <summary>
        /// The keyword representing the evade chance medium value.
        /// </summary>
        private const string EvadeChanceMediumKeyword = "EvadeChanceMedium";

        /// <summary>
        /// The keyword representing the evade chance far value.
        /// </summary>
        private const string EvadeChanceFarKeyword = "EvadeChanceFar";

        /// <summary>
        /// The keyword representing the evade trigger short range value.
        /// </summary>
        private const string EvadeShortRangeKeyword = "EvadeShortRange";

        /// <summary>
        /// The keyword representing the evade trigger medium range value.
        /// </summary>
        private const string EvadeMediumRangeKeyword = "EvadeMediumRange";

        /// <summary>
        /// The keyword representing the evade trigger max range value.
        /// </summary>
        private const string EvadeMaxRangeKeyword = "EvadeMaxRange";

        /// <summary>
        /// The keyword representing the evasion angle value.
        /// </summary>
        private const string EvasionAngleKeyword = "EvasionAngle";

        /// <summary>
        /// The keyword representing the minimum evasion distance value.
        /// </summary>
        private const string MinEvasionDistanceKeyword = "MinEvasionDistance";

        /// <summary>
        /// The keyword representing the maximum evasion distance value.
        /// </summary>
        private const string MaxEvasionDistanceKeyword = "MaxEvasionDistance";

        /// <summary>
        /// The keyword representing the incoming stun multiplier value.
        /// </summary>
        private const string IncomingStunKeyword = "IncomingStunMultiplier";

        /// <summary>
        /// The keyword representing the outgoing stun multiplier value.
        /// </summary>
        private const string OutgoingStunKeyword = "OutgoingStunMultiplier";

        /// <summary>
        /// The keyword representing the incoming slow multiplier value.
        /// </summary>
        private const string IncomingSlowKeyword = "IncomingSlowMultplier";

        /// <summary>
        /// The keyword representing the outgoing slow multiplier value.
        /// </summary>
        private const string OutgoingSlowKeyword = "OutgoingSlowMultiplier";

        #endregion

        #region Properties

        /// <summary>
        /// The amount of decrease applied to the target's interrupt timer upon being attacked outside of combat.
        /// </summary>
        public float TenacityBonus
        {
            get;
            private set;
        }

        /// <summary>
        /// The turn speed factor.
        /// </summary>
        public float TurnSpeedFactor
        {
            get;
            private set;
        }

        /// <summary>
        /// The aggressive charge chance.
        /// </summary>
        public float AggressiveChargeChance
        {
            get;
            private set;
        }

        /// <summary>
        /// The preferred approach distance.
        /// </summary>
        public float PreferredApproachDistance
        {
            get;
            private set;
        }

        /// <summary>
        /// The acceleration time.
        /// </summary>
        public float AccelerationTime
        {
            get;
            private set;
        }

        /// <summary>
        /// The maximum speed factor.
        /// </summary>
        public float MaxSpeedFactor
        {
            get;
            private set;
        }

        /// <summary>
        /// The chance for this hero to resist interrupts (especially from enemies).
        /// </summary>
        public float InterruptResistChance
        {
            get;
            private set;
        }

        /// <summary>
        /// The scale of this hero's outgoing damage.
        /// </summary>
        public float DamageScale
        {
            get;
            private set;
        }

        /// <summary>
        /// The chance for hero to evade if it is close to the target.
        /// </summary>
        public float EvadeChanceClose
        {
            get;
            private set;
        }

        /// <summary>
        /// The chance for hero to evade if it is at medium range to the target.
        /// </summary>
        public float EvadeChanceMedium
        {
            get;
            private set;
        }

        /// <summary>
        /// The chance for hero to evade if it is far from the target.
        /// </summary>
        public float EvadeChanceFar
        {
            get;
            private set;
        }

        /// <summary>
        /// Defines the "short" range for an evade when a unit is close to other target.
        /// </summary>
        public float EvadeShortRange
        {
            get;
            private set;
        }

        /// <summary>
        /// Defines the "medium" range for an evade when a unit is close to other target.
        /// </summary>
        public float EvadeMediumRange
        {
            get;
            private set;
        }

        /// <summary>
        /// Specifies the maximum distance at which an evasion will occur.
        /// </summary>
        public float EvadeMaxRange
        {
            get;
            private set;
        }

        /// <summary>
        /// The minimum evasion distance.
        /// </summary>
        public float MinEvasionDistance
        {
            get;
            private set;
        }

        /// <summary>
        /// The maximum evasion distance.
        /// </summary>
        public float MaxEvasionDistance
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the evade chance.
        /// </summary>
        /// <returns>The evade chance.</returns>
        /// <param name="distance">Distance to the target.</param>
        public float EvadeChance(float distance)
        {
            // The ranges are checked from the outside in, so the thresholds must satisfy
            // EvadeShortRange <= EvadeMediumRange <= EvadeMaxRange for each band to be reachable.
            if (distance > EvadeMaxRange)
            {
                // Beyond the max range there is no evasion at all, whatever the far chance is.
                return 0f;
            }
            if (distance > EvadeMediumRange)
            {
                return EvadeChanceFar;
            }
            // Each bound belongs to the closer band: with short 3 and medium 6, a distance of
            // exactly 6 gives EvadeChanceMedium and 3 gives EvadeChanceClose.
            if (distance > EvadeShortRange)
            {
                return EvadeChanceMedium;
            }
            return EvadeChanceClose;
        }

        /// <summary>
        /// The evasion angle.
        /// </summary>
        public float EvasionAngle
        {
            get;
            private set;
        }

        /// <summary>
        /// The incoming stun multiplier.
        /// </summary>
        public float IncomingStunMultiplier
        {
            get;
            private set;
        }

        /// <summary>
        /// The outgoing stun multiplier.
        /// </summary>
        public float OutgoingStunMultiplier
        {
            get;
            private set;
        }

        /// <summary>
        /// The incoming slow multiplier.
        /// </summary>
        public float IncomingSlowMultiplier
        {
            get;
            private set;
        }

        /// <summary>
        /// The outgoing slow multiplier.
        /// </summary>
        public float OutgoingSlowMultiplier
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the health multiplier.
        /// </summary>
        public float HealthMultiplier
        {
            get;
            private set;
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AIHeroProperties"/> class with default values.
        /// </summary>
        public AIHeroProperties()
            : this(0f, 1f, 0f, 0f, 1f)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AIHeroProperties"/> class.
        /// </summary>
        /// <param name="tenacityBonus">The modifier applied to the target's interrupt timer upon being attacked.</param>
        /// <param name="turnSpeedFactor">The hero's turn speed factor.</param>
        /// <param name="aggressiveChargeChance">The hero's chance to charge into its target.</param>
        /// <param name="interruptResistChance">Chance for the hero to resist interrupt.</param>
        /// <param name="damageScale">The hero's outgoing damage scale.</param>
        public AIHeroProperties(float tenacityBonus, float turnSpeedFactor, float aggressiveChargeChance,
            float interruptResistChance, float damageScale)
        {
            // Properties not set here keep the float default of zero, including every evade chance
            // and range, so a default instance never evades until values are loaded.
            this.TenacityBonus = tenacityBonus;
            this.TurnSpeedFactor = turnSpeedFactor;
            this.AggressiveChargeChance = aggressiveChargeChance;
            this.InterruptResistChance = interruptResistChance;
            this.DamageScale = damageScale;
            // Speed, health, stun and slow multipliers start at one so they leave values unchanged
            // until XML data overrides them.
            MaxSpeedFactor = 1f;
            HealthMultiplier = 1f;
            IncomingSlowMultiplier = 1f;
            OutgoingSlowMultiplier = 1f;
            IncomingStunMultiplier = 1f;
            OutgoingStunMultiplier = 1f;
        }

        #endregion

        #region IXmlSavable Members

        /// <summary>
        /// Sets the identifier.
        /// </summary>
        /// <param name="identifier">The identifier.</param>
        public void SetIdentifier(int identifier)
        {
            
        }

        /// <summary>
        /// Gets the identifier.
        /// </summary>
        /// <returns>The identifier.</returns>
        /// <param name="tellIfIdentifierNeeded">If set to <c>true</c> tell if identifier is needed. Otherwise,
        /// the identifier will be used without any checks.</param>
        public int GetIdentifier(bool tellIfIdentifierNeeded)
        {
            // Minus one is returned for every call, so this object does not carry its own
            // identifier.
            return -1;
        }

        /// <summary>
        /// Serializes the object to XML.
        /// </summary>
        /// <returns>The saved data. Can be null.</returns>
        /// <param name="parentNode">Node parent.</param>
        /// <param name="info">Global info object.</param>
        public XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
        {
            // The same call serves both saving and loading; attributes are only written when the
            // info object is in save mode.
            XmlNode wepWeight = info.SaveToXml<AIHeroProperties>(parentNode, AIHeroProperties.HeroAIInfoKeyword, this);
            if (info.Mode == LoadSaveMode.StaticMode)
            {
                // Invariant culture keeps the decimal separator a dot, so a file written on one
                // device locale parses on another.
                wepWeight.AddAttribute(AIHeroProperties.AggressiveChargeChanceKeyword,
                    AggressiveChargeChance.ToString(System.Globalization.CultureInfo.InvariantCulture.
                        NumberFormat));
                wepWeight.AddAttribute(AIHeroProperties.PreferredApproachDistanceKeyword,
                    PreferredApproachDistance.ToString(System.Globalization.CultureInfo.InvariantCulture.
                        NumberFormat));
                wepWeight.AddAttribute(AIHeroProperties.AccelerationTimeKeyword,
                    AccelerationTime.ToString(System.Globalization.CultureInfo.InvariantCulture.
                        NumberFormat));
                wepWeight.AddAttribute(AIHeroProperties.MaxSpeedFactorKeyword,
                    MaxSpeedFactor.ToString(System.Globalization.CultureInfo.InvariantCulture.
                        NumberFormat));
                wepWeight.AddAttribute(AIHeroProperties.TurnSpeedFactorKeyword, TurnSpeedFactor.ToString(
                    System.Globalization.CultureInfo.InvariantCulture.NumberFormat));
                wepWeight.AddAttribute(AIHeroProperties.InterruptResistKeyword, InterruptResistChance.ToString(
                    System.Globalization.CultureInfo.InvariantCulture.NumberFormat));
                wepWeight.AddAttribute(AIHeroProperties.TenacityBonusKeyword, TenacityBonus.ToString(
                    System.Globalization.CultureInfo.InvariantCulture.NumberFormat));
                wepWeight.AddAttribute(AIHeroProperties.DamageScaleKeyword, DamageScale.ToString(
                    System.Globalization.CultureInfo.InvariantCulture.NumberFormat));
                // HealthMultiplier is written under the HealthScale keyword; the loader reads it
                // back from that same name.
                wepWeight.AddAttribute(AIHeroProperties.HealthScaleKeyword, HealthMultiplier.ToString(
                    System.Globalization.CultureInfo.InvariantCulture.NumberFormat));
                wepWeight.AddAttribute(AIHeroProperties.EvadeChanceCloseKeyword, EvadeChanceClose.ToString(
                    System.Globalization.CultureInfo.InvariantCulture.NumberFormat));
                wepWeight.AddAttribute(AIHeroProperties.EvadeChanceMediumKeyword, EvadeChanceMedium.ToString(
                    System.Globalization.CultureInfo.InvariantCulture.NumberFormat));
                wepWeight.AddAttribute(AIHeroProperties.EvadeChanceFarKeyword, EvadeChanceFar.ToString(
                    System.Globalization.CultureInfo.InvariantCulture.NumberFormat));
                wepWeight.AddAttribute(AIHeroProperties.EvadeShortRangeKeyword, EvadeShortRange.ToString(
                    System.Globalization.CultureInfo.InvariantCulture.NumberFormat));
                wepWeight.AddAttribute(AIHeroProperties.EvadeMediumRangeKeyword, EvadeMediumRange.ToString(
                    System.Globalization.CultureInfo.InvariantCulture.NumberFormat));
                wepWeight.AddAttribute(AIHeroProperties.EvadeMaxRangeKeyword, EvadeMaxRange.ToString(
                    System.Globalization.CultureInfo.InvariantCulture.NumberFormat));
                wepWeight.AddAttribute(AIHeroProperties.MinEvasionDistanceKeyword,
                    MinEvasionDistance.ToString(System.Globalization.CultureInfo.InvariantCulture.
                        NumberFormat));
                wepWeight.AddAttribute(AIHeroProperties.MaxEvasionDistanceKeyword,
                    MaxEvasionDistance.ToString(System.Globalization.CultureInfo.InvariantCulture.
                        NumberFormat));
                wepWeight.AddAttribute(AIHeroProperties.EvasionAngleKeyword,
                    EvasionAngle.ToString(System.Globalization.CultureInfo.InvariantCulture.
                        NumberFormat));

                wepWeight.AddAttribute(AIHeroProperties.IncomingStunKeyword,
                    IncomingStunMultiplier.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat));
                wepWeight.AddAttribute(AIHeroProperties.OutgoingStunKeyword,
                    OutgoingStunMultiplier.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat));
                // The written attribute name comes from IncomingSlowKeyword, so the loader must
                // use that constant and not a retyped name.
                wepWeight.AddAttribute(AIHeroProperties.IncomingSlowKeyword,
                    IncomingSlowMultiplier.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat));
                wepWeight.AddAttribute(AIHeroProperties.OutgoingSlowKeyword,
                    OutgoingSlowMultiplier.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat));
            }


            return wepWeight;
        }

        /// <summary>
        /// Deserializes the object from XML.
        /// </summary>
        /// <param name="node">Node object.</param>
        /// <param name="info">Global info object.</param>
        public void LoadFromXml(XmlNode node, XmlInfo info)
        {
            // Loading also runs only when the mode is Save, mirroring the check in SaveToXml.
            if (info.Mode == LoadSaveMode.StaticMode)
            {
                // Every attribute here is required: float.Parse throws if the text is missing or
                // not a number.
                TenacityBonus = float.Parse(node.GetAttribute(AIHeroProperties.TenacityBonusKeyword, false),
                    System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                AggressiveChargeChance = float.Parse(node.GetAttribute(AIHeroProperties.AggressiveChargeChanceKeyword, false),
                    System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                PreferredApproachDistance = float.Parse(node.GetAttribute(AIHeroProperties.PreferredApproachDistanceKeyword, false),
                    System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                AccelerationTime = float.Parse(node.GetAttribute(AIHeroProperties.AccelerationTimeKeyword, false),
                    System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                MaxSpeedFactor = float.Parse(node.GetAttribute(AIHeroProperties.MaxSpeedFactorKeyword, false),
                    System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                TurnSpeedFactor = float.Parse(node.GetAttribute(AIHeroProperties.TurnSpeedFactorKeyword, false),
                    System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                InterruptResistChance = float.Parse(node.GetAttribute(AIHeroProperties.InterruptResistKeyword, false),
                    System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                DamageScale = float.Parse(node.GetAttribute(AIHeroProperties.DamageScaleKeyword, false),
                    System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                EvasionAngle = float.Parse(node.GetAttribute(AIHeroProperties.EvasionAngleKeyword, false),
                    System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                EvadeShortRange = float.Parse(node.GetAttribute(AIHeroProperties.EvadeShortRangeKeyword, false),
                    System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                EvadeMediumRange = float.Parse(node.GetAttribute(AIHeroProperties.EvadeMediumRangeKeyword, false),
                    System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                EvadeMaxRange = float.Parse(node.GetAttribute(AIHeroProperties.EvadeMaxRangeKeyword, false),
                    System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                EvadeChanceClose = float.Parse(node.GetAttribute(AIHeroProperties.EvadeChanceCloseKeyword, false),
                    System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                EvadeChanceMedium = float.Parse(node.GetAttribute(AIHeroProperties.EvadeChanceMediumKeyword, false),
                    System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                EvadeChanceFar = float.Parse(node.GetAttribute(AIHeroProperties.EvadeChanceFarKeyword, false),
                    System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                MinEvasionDistance = float.Parse(node.GetAttribute(AIHeroProperties.MinEvasionDistanceKeyword, false),
                    System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                MaxEvasionDistance = float.Parse(node.GetAttribute(AIHeroProperties.MaxEvasionDistanceKeyword, false),
                    System.Globalization.CultureInfo.InvariantCulture.NumberFormat);

                // Stun and slow multipliers are only read for data passing version check 2; older
                // data keeps the constructor default of one.
                if (info.CheckVersion(2))
                {
                    IncomingStunMultiplier = float.Parse(node.GetAttribute(AIHeroProperties.IncomingStunKeyword, false),
                        System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                    OutgoingStunMultiplier = float.Parse(node.GetAttribute(AIHeroProperties.OutgoingStunKeyword, false),
                        System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                    IncomingSlowMultiplier = float.Parse(node.GetAttribute(AIHeroProperties.IncomingSlowKeyword, false),
                        System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                    OutgoingSlowMultiplier = float.Parse(node.GetAttribute(AIHeroProperties.OutgoingSlowKeyword, false),
                        System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                }

                // The health multiplier is only read for data passing version check 4, otherwise
                // it stays at one.
                if (info.CheckVersion(4))
                {
                    HealthMultiplier = float.Parse(node.GetAttribute(AIHeroProperties.HealthScaleKeyword, false),
                        System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                }
            }
        }

        #endregion
    }
}
