using System.ComponentModel;
using Android.Runtime;
using Soulcraft.Entities.Units;
using Soulcraft.Level;
using Soulcraft.Multiplayer;
using Soulcraft.UI.Scenes;
using Delta.Utilities.Xml;
using System;

namespace Soulcraft.Entities.Trigger;

/// <summary>
/// Toggles the visability of a specific UI element. 
/// </summary>
[Preserve(AllMembers = true)]
public class ToggleUIAction : TriggerAction
{
    /// <summary>
    /// Gets or sets the type of the hud element, which should be toggled.
    /// </summary>
    [Browsable(true), Category("Trigger Action"), Description("Type of the ui, which should be toggled.")]
    public UIActionType UIActionType { get; set; }

    /// <summary>
    /// Determine wether, the ui should become visibility.
    /// </summary>
    [Browsable(true), Category("Trigger Action"), Description("Determine, if the ui should be enable (visible) or disable (unvisible).")]
    public bool Enable { get; set; }

    /// <summary>
    /// Also used as the XML attribute name, so renaming the value breaks existing level files.
    /// </summary>
    private string UIActionTypeProterty = "UIActionType";
    private string EnableProperty = "Enable";

    /// <inheritdoc/>
    public ToggleUIAction() {
        // A new action hides all HUD elements unless it is configured otherwise.
        UIActionType = UIActionType.All;
        Enable = false; // By default, disable specific hud element.
    }

    public override bool Execute(SoulcraftLevel level, bool direct) {
        if (base.Execute(level, direct)) {
            // Does nothing unless a GameScene is the current override scene, such as in menus.
            if (Program.OverrideScene is GameScene gameScene) {
                gameScene.PlayerHud.SetHudActionState(UIActionType, Enable);
            }
        }

        return true;
    }

    /// <inheritdoc/>
    public override XmlNode SaveToXml(XmlNode parentNode, XmlInfo info) {
        var node = base.SaveToXml(parentNode, info);
        node.AddAttribute(UIActionTypeProterty, UIActionType.ToString());
        node.AddAttribute(EnableProperty, Enable.ToString());
        return node;
    }

    /// <inheritdoc/>
    public override void LoadFromXml(XmlNode node, XmlInfo info) {
        base.LoadFromXml(node, info);
        UIActionType = Enum.Parse<UIActionType>(node.GetAttribute(UIActionTypeProterty, false));
        Enable = bool.Parse(node.GetAttribute(EnableProperty, false));
    }
}
