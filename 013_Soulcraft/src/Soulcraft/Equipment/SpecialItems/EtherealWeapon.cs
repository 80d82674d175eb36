/*
 * Gives ethereal weapons the same Id, ownership and equipped checks as EtherealItem, but built on
 * WeaponItem so they keep its mesh and serialization behavior.
 */
using Soulcraft.AttributeModifiers;
using Soulcraft.AttributeModifiers.AttributeBuffs;
using Delta.UserInterface.I18n;

namespace Soulcraft.Equipment.SpecialItems
{
    public class EtherealWeapon : WeaponItem
    {
        public int Id { get; set; }
        #region State
        public bool IsOwned => Program.RootScene.AccountData.OwnedEtherealSet.Contains(GetType());
        public bool IsCurrentlyEquipped => Program.RootScene.Player.Items[(int)Type] is EtherealWeapon equippedItem && equippedItem.Id == Id;
        #endregion
        public EtherealWeapon(EtherealType type) : base(true)
        {
            Id = (int)type;
        }
    }
}
