/*
 * Base for fixed ethereal equipment, identified by an Id taken from its EtherealType. Ownership
 * and equip state are read live from the root scene: ownership by the concrete class, and equip
 * state by comparing Ids in the player's slot for this item's Type. Model loads lazily from
 * MeshName and is cached.
 */
using System;
using Soulcraft.AttributeModifiers;
using Soulcraft.AttributeModifiers.AttributeBuffs;
using Delta.Rendering.Models;
using Delta.UserInterface.I18n;
using Delta.Utilities.Xml;
using Soulcraft.Multiplayer;
using Soulcraft.Equipment;
using Delta;

namespace Soulcraft.Equipment.SpecialItems
{
    public class EtherealItem : Item
    {
        #region Properties
        #region Mesh
        private Model model;
        #endregion
        public int Id { get; set; }
        public string MeshName { get; set; } //mesh used for display on the player
        /// <summary>
        /// Created once on first access and cached; later changes to MeshName do not replace it.
        /// </summary>
        public Model Model // get mesh of this item
        {
            get
            {
                if (model == null && MeshName != "")
                {
                    model = new Model(MeshName);
                }
                return model;
            }
        }
        #region State
        /// <summary>
        /// Checks the runtime class, so every instance of a class counts as owned once that class
        /// is in the set.
        /// </summary>
        public bool IsOwned => Program.RootScene.AccountData.OwnedEtherealSet.Contains(GetType());
        /// <summary>
        /// The slot index is the numeric Type and matching is by Id, so any instance of the same
        /// EtherealType counts as equipped.
        /// </summary>
        public bool IsCurrentlyEquipped => Program.RootScene.Player.Items[(int)Type] is EtherealItem equippedItem && equippedItem.Id == Id;
        #endregion
        #endregion

        #region Constructor
        public EtherealItem(EtherealType type) : base(true)
        {
            Id = (int)type;
        }
        #endregion

        #region Setup
        /// <summary>
        /// The ethereal subclasses override Setup without calling this version.
        /// </summary>
        public override void Setup(int level, float qualityMultiplier = 1.0f)
        {
            soulPrice = 20L;
            BaseUpgradePrice = 666L;
        }
        #endregion
    }
}
