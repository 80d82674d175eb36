/*
 * Pushes a unit forward by adding a force, scaled by frame time, to its dash value on each tick
 * while attached. The force is set by the constructor, copied by Clone and stored as a static-mode
 * XML attribute.
 */
using BralaVan;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Xml;
using Soulcraft.Entities.Units;
using Soulcraft.Level;
using System.Globalization;

namespace Soulcraft.AttributeModifiers.SpellBuffs
{
    public class DashForwardBuff : BaseBuff
    {
        #region Xml Constants

        private const string ForceProperty = "Force";

        #endregion

        #region Buff Properties

        private float force;

        #endregion

        #region Constructors

        public DashForwardBuff()
            : base("DashForward", null, 0, 0, "", false, SoulcraftLevel.EffectOffsetFromGround)
        {
        }

        /// <summary>
        /// Duration comes from the caller, while the percentage is 0 and no effect name is given.
        /// </summary>
        public DashForwardBuff(BaseUnit setCaster, float setDuration, float setForce)
            : base("DashForward", setCaster, setDuration, 0, "", false, SoulcraftLevel.EffectOffsetFromGround)
        {
            force = setForce;
        }


        #endregion

        #region Buff Overrides



        public override void Tick()
        {
            base.Tick();

            if (Target != null)
            {
                // Scaling by Time.Delta ties the push to elapsed time rather than to the tick
                // count: force 10 over a 0.02 second frame adds 0.2.
                Target.BuffProperties.DashForward += force * Time.Delta;
            }
        }

        public override BaseBuff Clone()
        {
            DashForwardBuff clone = base.Clone() as DashForwardBuff;
            // force is a subclass field that the base clone does not copy.
            clone.force = force;

            return clone;
        }

        #endregion

        #region Serialization

        public override XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
        {
            XmlNode node = base.SaveToXml(parentNode, info);
            if (info.Mode == LoadSaveMode.StaticMode)
            {
                node.AddAttribute(ForceProperty, force.ToString(CultureInfo.InvariantCulture.NumberFormat));
            }
            return node;
        }

        public override void LoadFromXml(XmlNode node, XmlInfo info)
        {
            base.LoadFromXml(node, info);
            if (info.Mode == LoadSaveMode.StaticMode)
            {
                // Parsed with invariant culture to match how SaveToXml wrote it.
                force = float.Parse(node.GetAttribute(ForceProperty), CultureInfo.InvariantCulture.NumberFormat);
            }
        }

        #endregion
    }
}
