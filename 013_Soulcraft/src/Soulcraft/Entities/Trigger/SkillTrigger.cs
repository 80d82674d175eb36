using System.ComponentModel;
using Android.Runtime;
using Soulcraft.Equipment;
using Soulcraft.Multiplayer;
using Soulcraft.Skills;
using Delta.Utilities.Xml;
using System;

namespace Soulcraft.Entities.Trigger;

/// <summary>
/// Triggers an event, if a skill has been (de)selected. 
/// </summary>
[Preserve(AllMembers = true)]
public class SkillTrigger : BaseTrigger
{
    private const string EquipmentTypeProperty = "EquipmentType";
    private const string TriggerOnEquipProperty = "TriggerOnEquip";
    /// <summary>
    /// Potion count at the last check; a change from it means a potion was used since then.
    /// </summary>
    private int lastUsedPotions;

    /// <summary>
    /// Gets or sets which <see cref="EquipmentType"/> should be used.
    /// </summary>
    [Browsable(true), Category("Trigger"), Description("Which EquipmentType need to be used.")]
    public EquipmentType EquipmentType { get; set; }
    /// <summary>
    /// Gets or sets, if the event should be triggerd if the skill has been selected.
    /// False values trigger the event while the skill is active.
    /// </summary>
    [Browsable(true), Category("Trigger"), Description("Trigger, if the equipment type has been equip.")]
    public bool TriggerOnSelect { get; set; }

    /// <inheritdoc/>
    public override bool IsActive {
        get => base.IsActive;
        // Taking the current count on every toggle keeps potions used while the trigger was
        // inactive from firing it later.
        set {
            if (ParentLevel != null && ParentLevel.Player != null) {
                lastUsedPotions = ParentLevel.Player.UsedPotionsInLevel;
            }
            base.IsActive = value;
        }
    }

    public SkillTrigger() : this(Delta.Utilities.Datatypes.Vector.Zero, null, EquipmentType.Invalid, false) { }

    public SkillTrigger(Delta.Utilities.Datatypes.Vector position, TriggerAction action, EquipmentType equipmentType, bool triggerOnSelect) : base(position, action) {
        IsGlobal = true;
        TriggerOnSelect = triggerOnSelect;
        EquipmentType = equipmentType;
        // Runs while ParentLevel is still unset, so the potion count is not captured here and
        // stays 0 until the next toggle.
        IsActive = true; // Turn the trigger immediate on.!
        lastUsedPotions = 0;
    }

    /// <inheritdoc/>
    public override void Tick() {
        if (!IsActive) {
            return;
        }

        // The player and its items must exist before skills are checked; Items itself is not used
        // further here.
        if (ParentLevel == null || ParentLevel.Player == null || ParentLevel.Player.Items == null) {
            return;
        }

        var skillSystem = ParentLevel.Player.SkillSystem;
        // Trigger if a specific skill has been (de)activated or the element has been equipped
        if (TriggerOnSelect) {
            // Fires on every tick while the matching skill stays selected, not only when the
            // selection changes.
            if (skillSystem.SelectedSkill != null && skillSystem.SelectedSkill.Type == EquipmentType) {
                Activate();
            }
        }
        // Trigger is a potion has been used
        else if (EquipmentType == EquipmentType.Potion) {
            // Compares against the saved count instead of a flag, so each change in the count
            // fires once. For example, 2 saved and 3 now fires, then 3 is saved.
            if (ParentLevel.Player.UsedPotionsInLevel != lastUsedPotions) {
                lastUsedPotions = ParentLevel.Player.UsedPotionsInLevel;
                Activate();
            }
        }
        // Trigger if a skill/spell has been used
        else {
            // Activate is called for every active skill of the matching type, and returning true
            // keeps the loop going.
            skillSystem.ForEachSkill(skill => {
                if (skill.Type == EquipmentType && skill.IsActive) {
                    Activate();
                }
                return true;
            });
        }
    }

    /// <inheritdoc/>
    public override void LoadFromXml(XmlNode node, XmlInfo info) {
        base.LoadFromXml(node, info);
        EquipmentType = Enum.Parse<EquipmentType>(node.GetAttribute(EquipmentTypeProperty, false));
        // The property is written under the TriggerOnEquip attribute name, so existing level files
        // keep that name.
        TriggerOnSelect = bool.Parse(node.GetAttribute(TriggerOnEquipProperty, false));
    }

    /// <inheritdoc/>
    public override XmlNode SaveToXml(XmlNode parentNode, XmlInfo info) {
        var node = base.SaveToXml(parentNode, info);
        node.AddAttribute(EquipmentTypeProperty, EquipmentType.ToString());
        node.AddAttribute(TriggerOnEquipProperty, TriggerOnSelect.ToString());
        return node;
    }
}
