/*
 * Spell-only buff that switches off the skill tied to one equipment slot of its target while it
 * runs, and switches it back on when it ends. Tick and Deactivate both locate that skill through
 * GetTargetSkillFromSlot, which turns EquipmentType into an index into the target's skill list.
 * The chosen slot is saved to and loaded from XML alongside the base buff data.
 */
using Delta.Utilities.Helpers;
using Soulcraft.Entities.Units;
using Soulcraft.Equipment;
using Soulcraft.AttributeModifiers;
using System;
using Delta.Utilities.Xml;
using Soulcraft.Skills;

namespace Soulcraft.AttributeModifiers.AttributeBuffs
{
    public class DisableSlotBuff : BaseBuff
    {
        #region Fields (1) 
        /// <summary>
        /// Attribute name shared by SaveToXml and LoadFromXml; renaming it stops previously saved
        /// slots from loading.
        /// </summary>
        private const string EquipmentTypeProperty = "EquipmentType";
        #endregion

        #region Properties (1) 

        /// <summary>
        /// These System.ComponentModel attributes expose the slot in a property grid under the
        /// General category.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("General")]
        [System.ComponentModel.Description("Slot to disable.")]
        public EquipmentType EquipmentType { get; set; }

        #endregion Properties 

        #region Constructors (2) 

        public DisableSlotBuff()
            : this(null)
        {

        }
        public DisableSlotBuff(BaseUnit setCaster)
            : base("Disable Slot", setCaster, TargetType.SpellOnly)
        {
            // Name and Description stay empty, and so do both name parts below.
            Name = "";
            Description = "";
        }

        #endregion Constructors 

        #region Methods (7) 

        // Private Methods (1) 

        private ActiveSkill GetTargetSkillFromSlot()
        {
            // Returns null when there is no target. Weapon, Amulet, Boots and Armor use their enum
            // value as the index into Target.SkillSystem.Skills, so that list's order must match
            // the enum. Any other type logs a warning and returns null, and this happens again on
            // every Tick and on Deactivate.
            if (Target == null)
                return null;

            switch (EquipmentType)
            {
                case EquipmentType.Weapon:
                case EquipmentType.Amulet:
                case EquipmentType.Boots:
                case EquipmentType.Armor:
                    return Target.SkillSystem.Skills[(int)EquipmentType];
                default:
                    Log.Warning("The Equipment Type '" + EquipmentType.ToString() + "' can not be disable or enable.", false);
                    return null;
            }
        }

        public override void Tick()
        {
            // Writing Enabled = false on every tick keeps the skill off even if something switched
            // it on between ticks.
            ActiveSkill skill = GetTargetSkillFromSlot();
            if (skill != null)
                skill.Enabled = false;
        }

        public override void Deactivate()
        {
            ActiveSkill skill = GetTargetSkillFromSlot();
            if (skill != null)
                skill.Enabled = true;

            // The skill is re-enabled before base.Deactivate runs, while Target is still used for
            // the lookup.
            base.Deactivate();
        }

        public override XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
        {
            XmlNode node = base.SaveToXml(parentNode, info);
            // The enum name written by ToString is the text that Enum.Parse reads back in
            // LoadFromXml.
            node.AddAttribute(EquipmentTypeProperty, EquipmentType.ToString());
            return node;
        }

        public override void LoadFromXml(XmlNode node, XmlInfo info)
        {
            base.LoadFromXml(node, info);
            // EquipmentType is read only in InstanceMode; in other modes it keeps its current
            // value. Enum.Parse throws if the stored text is not an EquipmentType name.
            if (info.Mode == Delta.Utilities.Xml.LoadSaveMode.InstanceMode)
            {
                EquipmentType = (EquipmentType)Enum.Parse(typeof(EquipmentType), node.GetAttribute(EquipmentTypeProperty, false));
            }
        }

        public override string GetNameSuffix()
        {
            return "";
        }

        public override string GetNamePrefix()
        {
            return "";
        }

        #endregion Methods 
    }
}
