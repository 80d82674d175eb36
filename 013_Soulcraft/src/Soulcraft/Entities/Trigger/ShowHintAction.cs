/*
 * Shows a hint on the player HUD when a trigger fires. Execute lets the base action decide whether
 * to run locally, then asks the level to add a hint built from the four configurable properties.
 * The same four values are saved as XML attributes and, only in Full mode, written to the binary
 * stream after the base data; ReadFromStream must read them in the same order WriteToStream writes
 * them.
 */
using System.IO;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Android.Runtime;
using Soulcraft.Level;
using Soulcraft.Multiplayer;
using Soulcraft.UI.Scenes;
using Delta.Utilities.Helpers;
using Delta.Utilities.Helpers.Preloading;
using Delta.Utilities.Tracker;
using Delta.Utilities.Xml;
using System;

namespace Soulcraft.Entities.Trigger;

/// <summary>
/// Display a <see cref="HintElement"/> on the Hud -<see cref="PlayerHud"/>.
/// </summary>
[Preserve(AllMembers = true)]
public class ShowHintAction : TriggerAction
{
    /// <summary>
    /// Attribute names shared by SaveToXml and LoadFromXml; renaming one stops existing level files
    /// from loading that value.
    /// </summary>
    public const string IdProperty = "Id";
    public const string HintPositionProperty = "HintPosition";
    public const string HintAlignmentProperty = "HintAlignment";
    public const string HintMaterialProperty = "HintMaterial";
    
    [Browsable(true), Category("Hint"), Description("Identifier of the hint")]
    public string Id { get; set; }

    [Browsable(true), Category("Hint"), Description("Position of the hint in the hud")]
    public HintType HintPosition { get; set; }
    
    [Browsable(true), Category("Hint"), Description("Alignment of the hint to the specific element.")]
    public HintAlignment HintAlignment { get; set; }

    [Browsable(true), Category("Hint"), Description("Material of the hint")]
    public string HintMaterialName { get; set; }
    
    /// <summary>
    /// These defaults apply to newly created actions and remain whenever LoadFromXml skips an
    /// attribute.
    /// </summary>
    public ShowHintAction() {
        Id = "Hint0";
        HintPosition = HintType.PotionHint;
        HintAlignment = HintAlignment.TopRight;
        HintMaterialName = "NaviArrow";
    }

    public override bool Execute(SoulcraftLevel level, bool direct) {
        // Returns true even when the base declines local execution; only a null level, reached
        // after the base agreed, yields false.
        if (base.Execute(level, direct)) {
            if (level == null) {
                return false;
            }
            
            level.AddHint(Id, HintMaterialName, HintPosition, HintAlignment);
        }

        return true;
    }
    
    public override XmlNode SaveToXml(XmlNode parentNode, XmlInfo info) {
        var node = base.SaveToXml(parentNode, info);
        node.AddAttribute(IdProperty, Id);
        node.AddAttribute(HintPositionProperty, HintPosition.ToString());
        node.AddAttribute(HintAlignmentProperty, HintAlignment.ToString());
        node.AddAttribute(HintMaterialProperty, HintMaterialName);
        return node;
    }

    public override void LoadFromXml(XmlNode node, XmlInfo info) {
        base.LoadFromXml(node, info);
        Id = node.GetAttribute(IdProperty, false);
        // Enum.Parse expects an enum member name, which is the form HintPosition.ToString writes
        // in SaveToXml.
        HintPosition = Enum.Parse<HintType>(node.GetAttribute(HintPositionProperty, false));
        // Alignment is read only when info.CheckVersion(73) passes; otherwise HintAlignment keeps
        // the constructor default TopRight.
        if (info.CheckVersion(73)) {
            HintAlignment = Enum.Parse<HintAlignment>(node.GetAttribute(HintAlignmentProperty, false));
        }
        HintMaterialName = node.GetAttribute(HintMaterialProperty, false);
    }

    public override void WriteToStream(BinaryWriter writer, ReadWriteMode mode) {
        base.WriteToStream(writer, mode);
        if (mode == ReadWriteMode.Full) {
            writer.Write(Id);
            // Enums travel as Int32 values and are cast back in ReadFromStream, so the order of
            // fields here fixes the stream layout.
            writer.Write((int)HintPosition);
            writer.Write((int)HintAlignment);
            writer.Write(HintMaterialName);
        }
    }

    public override void ReadFromStream(BinaryReader reader, ReadWriteMode mode) {
        base.ReadFromStream(reader, mode);
        // In any mode other than Full, only the base data is read and the hint properties keep
        // their current values.
        if (mode == ReadWriteMode.Full) {
            Id = reader.ReadString();
            HintPosition = (HintType)reader.ReadInt32();
            HintAlignment = (HintAlignment)reader.ReadInt32();
            HintMaterialName = reader.ReadString();
        }
    }
}
