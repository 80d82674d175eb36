/*
 * Base for ethereal gems, placing each one in the secondary gem slot.
 */
namespace Soulcraft.Equipment.SpecialItems
{
    public class EtherealGem : EtherealItem
    {
        public EtherealGem() : base(EtherealType.EtherealGem)
        {
            Type = EquipmentType.SecondaryGem;
        }
    }
}
