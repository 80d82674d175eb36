using System;
using System.Collections.Generic;
using System.ComponentModel;
using Soulcraft.Equipment;
using Soulcraft.Level;
using Delta.Rendering.Basics.Drawing;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Xml;

namespace Soulcraft.Entities.Trigger
{
    /// <summary>
    /// Gives a list of items to the player.
    /// </summary>
    [Android.Runtime.Preserve(AllMembers = true)]
    public class GiveItemAction : TriggerAction
    {
        /// <summary>
        /// This XML tags indentifies the item list.
        /// </summary>
        public const string ItemKeyword = "Items";
        
        /// <summary>
        /// This XML tags identifieds if the item should be removed on the end of the level.
        /// </summary>
        public const string RemoveOnLevelEndProperty = "RemoveOnLevelEnd";
        
        /// <summary>
        /// This XML tags identifieds if the item should be equipped directly.
        /// </summary>
        public const string EquipProperty = "Equip";
        
        /// <summary>
        /// This XML tags identifieds if the item should be selected automatically.
        /// </summary>
        public const string AutoSelectProperty = "AutoSelect";
        
        private IList<Item> items;

        #region Properties
        /// <summary>
        /// An amount of items.
        /// </summary>
        [Browsable(true)]
        [Category("Item")]
        [Description("Item to give")]
        public IList<Item> Items
        {
            get { return items; }
            set { items = value; }
        }

        /// <summary>
        /// If the item in the action should be removed on end of level.
        /// </summary>
        [Browsable(true)]
        [Category("Item")]
        [Description("Remove the item, if the level ends.")]
        public bool RemoveOnLevelEnd
        {
            get;
            set;
        }

        /// <summary>
        /// If the item should be equipped directly.
        /// </summary>
        [Browsable(true)]
        [Category("Item")]
        [Description("Equip the item after getting.")]
        public bool Equip
        {
            get;
            set;
        }

        /// <summary>
        /// If the Weapon should be selected automatically on pickup.
        /// </summary>
        [Browsable(true)]
        [Category("Item")]
        [Description("Auto select the item (for magic and weapon skill).")]
        public bool AutoSelect
        {
            get;
            set;
        }
        #endregion
        
        /// <summary>
        /// Empty default constructor for serialization.
        /// </summary>
        public GiveItemAction() : base()
        {
            // Defaults give, equip, select and later remove every item; a freshly placed action
            // needs no setup beyond its item list.
            Items = new List<Item>();
            RemoveOnLevelEnd = true;
            Equip = true;
            AutoSelect = true;
        }

        /// <summary>
        /// Executes the action, if it is active.
        /// </summary>
        /// <param name="level">The level of the touch event.</param>
        /// <returns>True, if the base collision shoud be executed.</returns>
        public override bool Execute(SoulcraftLevel level, bool direct)
        {
            // Test if the base method will be successfull
            if (base.Execute(level, direct))
            {
                // If the level is incorrect, or the player not available, exit.
                if ((level == null) || (level.Player == null) || (Items == null))
                {
                    // Returning false here differs from the usual true, so callers can tell a
                    // missing level, player or item list from a skipped or finished run.
                    return false;
                }

                // The loop assumes no null entries; a null item would throw on its Type check.
                // Potions never enter the inventory, they only raise the player's potion count by
                // one each.
                foreach (Item givenItem in Items)
                {
                    if (givenItem.Type == EquipmentType.Potion)
                    {
                        level.Player.Potions += 1;
                    }
                    else
                    {
                        // Set the remove flag from the item
                        givenItem.RemoveOnLevelEnd = RemoveOnLevelEnd;

                        // Upgrade the item (if the item level is higher than the level, the upgrade will do nothing)
                        givenItem.Upgrade(level.DifficultyLevel - givenItem.Level);

                        // Add the weapon to the inventory
                        level.Player.Inventory.AddItem(givenItem);

                        // Equip the weapon directly, if this flag is enabled
                        if (Equip)
                        {
                            // Put the currently equipped item of this type back in the inventory
                            if (level.Player.Items[(int) givenItem.Type] != null)
                            {
                                // The old item of the same slot goes back to the inventory before
                                // the new one is equipped, so it is kept rather than lost.
                                level.Player.Inventory.AddItem(level.Player.Items[(int) givenItem.Type]);
                            }

                            // Load the resources for the item, as the item is equipped directly
                            givenItem.LoadResources();

                            // Add the given item
                            level.Player.AddItem(givenItem);
                        }

                        // Select the skill automatically, if possible
                        if (AutoSelect)
                        {
                            // Try to select the skill only for valid types
                            if ((givenItem.Type == EquipmentType.Weapon) || (givenItem.Type == EquipmentType.Amulet))
                            {
                                // Only weapons and amulets carry a selectable skill, so other
                                // types are skipped even with AutoSelect on.
                                level.Player.SkillSystem.SelectSkill(givenItem.Type);
                            }
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Saves this object to the given xml node.
        /// </summary>
        /// <param name="parentNode">Xml node to store the information in.</param>
        /// <param name="info">Further informations about the serialization.</param>
        /// <returns>An xml node containing all information stored in this object.</returns>
        public override XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
        {
            XmlNode childNode = base.SaveToXml(parentNode, info);
            
            childNode.AddAttribute(RemoveOnLevelEndProperty, RemoveOnLevelEnd.ToString());
            childNode.AddAttribute(EquipProperty, Equip.ToString());
            childNode.AddAttribute(AutoSelectProperty, AutoSelect.ToString());

            // A null list writes no Items node at all.
            if (Items != null)
            {
                info.ListToXml(childNode, ItemKeyword, Items);
            }

            return childNode;
        }

        /// <summary>
        /// Loads the object from an xml node.
        /// </summary>
        /// <param name="node">Xml node to load the information from.</param>
        /// <param name="info">Further informations about the serialization.</param>
        public override void LoadFromXml(XmlNode node, XmlInfo info)
        {
            base.LoadFromXml(node, info);

            // bool.Parse throws on a missing or non-boolean attribute, so files must carry all
            // three flags as written by SaveToXml ("True"/"False").
            RemoveOnLevelEnd = bool.Parse(node.GetAttribute(RemoveOnLevelEndProperty, false));
            Equip = bool.Parse(node.GetAttribute(EquipProperty, false));
            AutoSelect = bool.Parse(node.GetAttribute(AutoSelectProperty, false));
            // Items is replaced by whatever list is loaded, so a missing Items node leaves the
            // value the XML helper returns.
            Items = info.ListFromXml<Item>(node, ItemKeyword);
        }
    }
}
