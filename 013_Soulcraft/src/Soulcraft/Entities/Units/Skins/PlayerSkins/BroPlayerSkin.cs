/*
 * A hero skin costing 550 gold, using the bro mesh and material, that carries one tenacity buff
 * with modifier 0.35.
 */
using Delta.Utilities.Datatypes;
using Soulcraft.AttributeModifiers;
using Soulcraft.AttributeModifiers.SkinBuffs;

namespace Soulcraft.Entities.Units.Skins.PlayerSkins
{
	[Android.Runtime.Preserve(AllMembers = true)]
	public class BroPlayerSkin : BasePlayerSkin
	{
		public BroPlayerSkin() :
			base(Type.Bro)
		{
			titleText = "skin3";
			meshName = "AngelBroMesh";
			materialName = "HeroBro";
			goldPrice = 550L;

			BuffList.Add(new TenacityBuff("BuffTenacity") { Modifier = 35f / 100f });
		}
	}
}
