/*
 * Fires the trigger's action when a qualifying unit comes within a radius of the trigger's
 * position. On each tick while active, it asks the parent level for entities near Position within
 * Radius. It activates on a BaseUnit that qualifies: any unit, or only a BasePlayer when
 * PlayerOnly is set. Radius and PlayerOnly are saved as XML attributes, and in Full mode they go
 * into the binary stream after the base trigger's data, in the same order for write and read.
 */
using System.ComponentModel;
using System.Globalization;
using System.IO;
using Delta.Rendering.Basics.Drawing;
using Delta.Utilities.Xml;
using Soulcraft.Engine;
using Soulcraft.Entities.Units;
using Soulcraft.Entities.Units.Player;
using Soulcraft.Helpers;
using Soulcraft.Multiplayer;

namespace Soulcraft.Entities.Trigger
{
    [Android.Runtime.Preserve(AllMembers = true)]
    public class AreaTrigger : BaseTrigger
    {
        [Browsable(true), Category("Trigger"), Description("Activation radius")]
        public float Radius { get; set; }

        [Browsable(true), Category("Trigger"), Description("If only player character is able to activate this trigger")]
        public bool PlayerOnly { get; set; }

        private const string RadiusProperty = "Radius";
        private const string PlayerOnlyProperty = "PlayerOnly";

        /// <summary>
        /// Defaults to the origin, no action, a radius of 1 and player-only activation.
        /// </summary>
        public AreaTrigger() : this(Delta.Utilities.Datatypes.Vector.Zero, null, 1f, true)
        {
        }

        public AreaTrigger(Delta.Utilities.Datatypes.Vector position, TriggerAction action, float radius, bool playerOnly) : base(position, action)
        {
            Radius = radius;
            PlayerOnly = playerOnly;
        }

        public override void Tick()
        {
            // Activate clears IsActive, so once this trigger has fired it skips the scan here,
            // even when it is multi-use and stays in the level.
            if (!IsActive) return;

            ParentLevel.ForEachEntity2D(entity =>
            {
                // A BasePlayer passes the first test either way, and with PlayerOnly false every
                // entity passes it. The BaseUnit test then rules out entities that are not units,
                // such as other triggers.
                if ((entity is BasePlayer || !PlayerOnly) && entity is BaseUnit)
                {
                    Activate();
                    return false;
                }

                return true;
            }, Position, Radius);
        }

        public override void Render()
        {
            if (!IsVisible) return;

            base.Render();

            // Drawn on top of the base box outline: red while armed, grey once fired.
            Sphere.DrawOutline(Position, Radius, IsActive ? Delta.Utilities.Datatypes.Color.Red : Delta.Utilities.Datatypes.Color.Grey);
        }

        public override void LoadFromXml(XmlNode node, XmlInfo info)
        {
            base.LoadFromXml(node, info);

            // Parsed with the invariant culture, so a radius written as "1.5" reads back the same
            // on any locale; bool.Parse accepts the "True"/"False" text that SaveToXml writes.
            Radius = float.Parse(node.GetAttribute(RadiusProperty, false), CultureInfo.InvariantCulture.NumberFormat);
            PlayerOnly = bool.Parse(node.GetAttribute(PlayerOnlyProperty, false));
        }

        public override XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
        {
            XmlNode ret = base.SaveToXml(parentNode, info);

            ret.AddAttribute(RadiusProperty, Radius.ToString(CultureInfo.InvariantCulture.NumberFormat));
            ret.AddAttribute(PlayerOnlyProperty, PlayerOnly.ToString());

            return ret;
        }

        public override void WriteToStream(BinaryWriter writer, ReadWriteMode mode)
        {
            base.WriteToStream(writer, mode);

            // Radius and PlayerOnly travel only in Full mode; other modes carry just the base
            // trigger's state.
            if (mode != ReadWriteMode.Full) return;

            writer.Write(Radius);
            writer.Write(PlayerOnly);
        }

        public override void ReadFromStream(BinaryReader reader, ReadWriteMode mode)
        {
            base.ReadFromStream(reader, mode);

            if (mode != ReadWriteMode.Full) return;

            // Read back in write order: a 4-byte float, then a 1-byte bool.
            Radius = reader.ReadSingle();
            PlayerOnly = reader.ReadBoolean();
        }
    }
}
