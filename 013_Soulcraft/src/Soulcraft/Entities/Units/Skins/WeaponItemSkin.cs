/*
 * A weapon skin that takes its mesh and material from the caller; its enum value becomes Id and
 * its base type is Weapon.
 */
using Delta.Utilities.Datatypes;

namespace Soulcraft.Entities.Units.Skins
{
	[Android.Runtime.Preserve(AllMembers = true)]
	public class WeaponItemSkin : BaseSkin
	{
		public enum WeaponSkinType
		{
			MythicalWeapon,
			SwordOfSouls,
		}

		public WeaponItemSkin(WeaponSkinType type, string weaponMeshName, string weaponMaterialName) :
			base((int)type)
		{
			meshName = weaponMeshName;
			materialName = weaponMaterialName;
			BaseType = SkinType.Weapon;
		}
	}
}
