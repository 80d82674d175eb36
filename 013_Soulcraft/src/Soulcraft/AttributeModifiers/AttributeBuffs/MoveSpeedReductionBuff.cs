/*
 * Buff that slows its target. Each Tick it raises the target's shared MovementSpeedReduction to at
 * least its own Modifier and scales the result by the target's Tenacity. On deactivation it writes
 * the unscaled maximum once more. The Modifier is stored in XML as the Percental attribute.
 */
using Delta.Utilities.Helpers;
using Delta.Utilities.Xml;

using Soulcraft.Level;
using Soulcraft.Skills;

using System;
using System.Globalization;

namespace Soulcraft.AttributeModifiers.AttributeBuffs
{
    public class MoveSpeedReductionBuff : BaseBuff
    {
        private const string PercentalProperty = "Percental";

        /// <summary>
        /// Empty instance with no caster and zero duration and modifier. LoadFromXml can supply the
        /// modifier afterwards.
        /// </summary>
        public MoveSpeedReductionBuff() : base("Move Speed Reduction", null, 0, 0, "", true, SoulcraftLevel.EffectOffsetFromGround) { }
        public MoveSpeedReductionBuff(ICaster setCaster, float setDuration, float setPercentage, string setEffectName)
            : base("Move Speed Reduction", setCaster, setDuration, setPercentage, setEffectName, false, SoulcraftLevel.EffectOffsetFromGround) { }

        public override bool Activate(Entities.Units.BaseUnit target)
        {
            if (base.Activate(target))
            {
                return true;
            }
            return false;
        }

        public override void Tick()
        {
            base.Tick();

            if (Target != null)
            {
                // Taking the maximum keeps the strongest slow when several buffs write this
                // property, and Tenacity then reduces it. Example: current 0.2, Modifier 0.5 and
                // Tenacity 0.4 give 0.5 × 0.6 = 0.3.
                Target.BuffProperties.MovementSpeedReduction = Math.Max(Target.BuffProperties.MovementSpeedReduction, Modifier) * (1.0f - Target.Tenacity);
            }
        }

        public override void Deactivate()
        {
            if (Target != null)
            {
                // Written before base.Deactivate runs, with no Tenacity scaling applied.
                Target.BuffProperties.MovementSpeedReduction = Math.Max(Target.BuffProperties.MovementSpeedReduction, Modifier);
            }

            base.Deactivate();
        }

        public override XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
        {
            XmlNode currentNode = base.SaveToXml(parentNode, info);

            if (info.Mode == LoadSaveMode.StaticMode)
            {
                // Added after the base attributes, only in StaticMode, using the invariant
                // culture.
                currentNode.AddAttribute(PercentalProperty, Modifier.ToString(CultureInfo.InvariantCulture.NumberFormat));
            }

            return currentNode;
        }

        public override void LoadFromXml(XmlNode node, XmlInfo info)
        {
            base.LoadFromXml(node, info);

            if (info.Mode == LoadSaveMode.StaticMode)
            {
                Modifier = float.Parse(node.GetAttribute(PercentalProperty), CultureInfo.InvariantCulture.NumberFormat);
            }
        }

        public override BaseBuff Clone()
        {
            MoveSpeedReductionBuff buff = base.Clone() as MoveSpeedReductionBuff;
            // Modifier is copied onto the clone after base.Clone.
            buff.Modifier = Modifier;
            return buff;
        }
    }
}
