/*
 * Holds three distance bands, each with a probability, and maps a squared distance to the
 * probability of the first band it falls into. GetProbability must receive a squared distance
 * because it squares the ranges before comparing. The six values are written to and read from XML
 * attributes only in static mode.
 */
using Delta.Utilities.Xml;

using System.Globalization;

namespace Soulcraft.AI
{
    public class SkillAIInfo : IXmlSavable
    {
        /// <summary>
        /// Element name handed to info.SaveToXml for this object's node.
        /// </summary>
        public const string SkillAIInfoKeyword = "SkillAIInfo";

        /// <summary>
        /// Attribute names shared by SaveToXml and LoadFromXml. Renaming one stops previously saved
        /// data from loading.
        /// </summary>
        private const string ShortRangeProperty = "ShortRange";
        private const string MediumRangeProperty = "MediumRange";
        private const string LongRangeProperty = "LongRange";

        private const string ShortProbabilityProperty = "ShortProbability";
        private const string MediumProbabilityProperty = "MediumProbability";
        private const string LongProbabilityProperty = "LongProbability";

        public float ShortRange { get; set; }
        public float MediumRange { get; set; }
        public float LongRange { get; set; }

        public float ShortProbability { get; set; }
        public float MediumProbability { get; set; }
        public float LongProbability { get; set; }

        /// <summary>
        /// The defaults give bands up to 100, 101 and 102, each with probability 1. Any distance up
        /// to 102 yields 1 and anything farther yields 0.
        /// </summary>
        public SkillAIInfo() : this(100.0f, 101.0f, 102.0f, 1, 1, 1) { }
        public SkillAIInfo(float shortRange, float mediumRange, float longRange, float shortProbability, float mediumProbability, float longProbability)
        {
            ShortRange = shortRange;
            MediumRange = mediumRange;
            LongRange = longRange;

            ShortProbability = shortProbability;
            MediumProbability = mediumProbability;
            LongProbability = longProbability;
        }

        /// <summary>
        /// Bands are tested in the order short, medium, long, and the first whose squared range is
        /// at least distanceSquared wins. The bands therefore only nest as intended when ShortRange
        /// &lt;= MediumRange &lt;= LongRange. Example with the defaults: 10100 exceeds 100² = 10000
        /// but not 101² = 10201, so MediumProbability is returned. Squaring also makes a negative
        /// range act like its absolute value.
        /// </summary>
        public float GetProbability(float distanceSquared)
        {
            float sqrRange = ShortRange * ShortRange;

            if (distanceSquared <= sqrRange)
            {
                return ShortProbability;
            }

            sqrRange = MediumRange * MediumRange;

            if (distanceSquared <= sqrRange)
            {
                return MediumProbability;
            }

            sqrRange = LongRange * LongRange;

            if (distanceSquared <= sqrRange)
            {
                return LongProbability;
            }

            // Distances beyond LongRange get probability 0.
            return 0;
        }

        /// <summary>
        /// No identifier is stored, and GetIdentifier always reports -1.
        /// </summary>
        public void SetIdentifier(int identifier) { }
        public int GetIdentifier(bool tellIfIdentifierNeeded = false)
        {
            return -1;
        }

        /// <summary>
        /// info.SaveToXml creates the node. The six attributes are added only in StaticMode and are
        /// written with the invariant culture, so the decimal separator is a period whatever the
        /// device locale.
        /// </summary>
        public virtual XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
        {
            XmlNode current = info.SaveToXml(parentNode, SkillAIInfoKeyword, this);

            if (info.Mode == LoadSaveMode.StaticMode)
            {
                current.AddAttribute(ShortRangeProperty, ShortRange.ToString(CultureInfo.InvariantCulture.NumberFormat));
                current.AddAttribute(MediumRangeProperty, MediumRange.ToString(CultureInfo.InvariantCulture.NumberFormat));
                current.AddAttribute(LongRangeProperty, LongRange.ToString(CultureInfo.InvariantCulture.NumberFormat));

                current.AddAttribute(ShortProbabilityProperty, ShortProbability.ToString(CultureInfo.InvariantCulture.NumberFormat));
                current.AddAttribute(MediumProbabilityProperty, MediumProbability.ToString(CultureInfo.InvariantCulture.NumberFormat));
                current.AddAttribute(LongProbabilityProperty, LongProbability.ToString(CultureInfo.InvariantCulture.NumberFormat));
            }

            return current;
        }

        /// <summary>
        /// Mirrors SaveToXml: values are read only in StaticMode, using the invariant culture. In
        /// other modes the current values stay. float.Parse throws if an attribute does not hold a
        /// valid number.
        /// </summary>
        public virtual void LoadFromXml(XmlNode node, XmlInfo info)
        {
            if (info.Mode == LoadSaveMode.StaticMode)
            {
                ShortRange = float.Parse(node.GetAttribute(ShortRangeProperty), CultureInfo.InvariantCulture.NumberFormat);
                MediumRange = float.Parse(node.GetAttribute(MediumRangeProperty), CultureInfo.InvariantCulture.NumberFormat);
                LongRange = float.Parse(node.GetAttribute(LongRangeProperty), CultureInfo.InvariantCulture.NumberFormat);

                ShortProbability = float.Parse(node.GetAttribute(ShortProbabilityProperty), CultureInfo.InvariantCulture.NumberFormat);
                MediumProbability = float.Parse(node.GetAttribute(MediumProbabilityProperty), CultureInfo.InvariantCulture.NumberFormat);
                LongProbability = float.Parse(node.GetAttribute(LongProbabilityProperty), CultureInfo.InvariantCulture.NumberFormat);
            }
        }
    }
}
