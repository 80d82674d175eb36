/*
 * The default hero skin: the plain angel mesh and basic material, free at zero gold, with no
 * buffs.
 */
using Delta.Utilities.Datatypes;
using Soulcraft.AttributeModifiers;

namespace Soulcraft.Entities.Units.Skins.PlayerSkins
{
	[Android.Runtime.Preserve(AllMembers = true)]
	public class BasicPlayerSkin : BasePlayerSkin
	{
		public BasicPlayerSkin() :
			base(Type.Basic)
		{
			titleText = "skin1";
			meshName = "AngelMesh";
			materialName = "HeroBasic";
            goldPrice = 0;
		}
	}
}
