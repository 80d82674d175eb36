/*
 * Marks a position where a unit is placed when it respawns, and the editor can pick it through a
 * box one unit wide centred on that position. It draws debug outlines and its type name, and it
 * saves only its position to XML. It writes only the position to the network stream in every mode.
 * GetIdentifier always returns -1 and SetIdentifier ignores its argument.
 */
using System.IO;
using BralaVan;
using Soulcraft.Engine;
using Soulcraft.Entities.Units;
using Soulcraft.Level;
using Android.Runtime;
using Soulcraft.Multiplayer;
using Delta.Rendering.Basics.Drawing;
using Delta.Rendering.Basics.Fonts;
using Delta.Rendering.Basics.Materials;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Datatypes.Collisions;
using Delta.Utilities.Xml;

namespace Soulcraft.Entities.Trigger;

/// <summary>
/// Defines a spawnpoint for a <see cref="SoulcraftUnit"/>. When the unit has 
/// been respawned, it will be placed on this position.
/// </summary>
[Preserve(AllMembers = true)]
public class SpawnPoint : IPickable, IPosition, IXmlSavable, INetworkData 
{
    /// <summary>
    /// Element name passed to info.SaveToXml when a new node is created for this point.
    /// </summary>
    private const string SpawnPointKeyword = "SpawnPoint";
    private const string PositionProperty = "Position";

    /// <summary>
    /// Gets or sets the position of the spawn point.
    /// </summary>
    public Vector Position { get; set; }

    /// <inheritdoc/>
    public BoundingBox PickingBox => new(Position - Vector.Half, Position + Vector.Half);

    public SpawnPoint() : this(Vector.Zero) { }

    public SpawnPoint(Vector position) {
        Position = position;
    }

    /// <inheritdoc/>
    public bool ForEachPickable(PickableDelegate pickableDelegate) {
        // Only this object is offered to the delegate, and the delegate's result is returned
        // unchanged.
        return pickableDelegate.Invoke(this);
    }

    public void Render() {
        // The box matches PickingBox, half a unit on each side of Position. The sphere has radius
        // 1.5.
        Box.DrawOutline(Position - Vector.Half, Position + Vector.Half, Color.Teal);
        Sphere.DrawOutline(Position, 1.5f, Color.Blue);
        var pos = Screen.Project(Position);
        // The label is written only when the projected Z is non-negative.
        if (pos.Z >= 0) {
            Font.Default.Write(new Point(pos), GetType().Name);
        }
    }

    public void SetIdentifier(int identifier)
    {

    }

    public int GetIdentifier(bool tellIfIdentifierNeeded)
    {
        return -1;
    }

    public XmlNode SaveToXml(XmlNode parentNode, XmlInfo info) {
        var node = info.SaveToXml(parentNode, SpawnPointKeyword, this);
        node.AddAttribute(PositionProperty, Position.ToString());
        return node;
    }

    public void LoadFromXml(XmlNode node, XmlInfo info) {
        // Parses the text that Position.ToString produced in SaveToXml. A missing attribute is
        // handed to FromString as returned.
        Position = Vector.FromString(node.GetAttribute(PositionProperty, false));
    }

    /// <inheritdoc/>
    public int NetworkId { get; set; }

    /// <inheritdoc/>
    public SyncMode Sync { get; set; }

    /// <inheritdoc/>
    public virtual void WriteToStream(BinaryWriter writer, ReadWriteMode mode) {
        // Unlike TriggerAction, this ignores mode and sends no NetworkId; ReadFromStream must read
        // exactly this one vector.
        Position.Save(writer);
    }

    /// <inheritdoc/>
    public virtual void ReadFromStream(BinaryReader reader, ReadWriteMode mode) {
        Position = Vector.LoadProperty(reader);
    }
}
