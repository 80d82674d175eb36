/*
 * A hero skin costing 6666 gold with one cyan-tinted shield buff at modifier 0.5. The buff does
 * not reactivate. When it deactivates, it stuns within range 6 for 2 and plays a break sound.
 */
using Delta.Utilities.Datatypes;
using Soulcraft.AttributeModifiers;
using Soulcraft.AttributeModifiers.AttributeBuffs;
using System;

namespace Soulcraft.Entities.Units.Skins.PlayerSkins
{
	[Android.Runtime.Preserve(AllMembers = true)]
	public class CrystalPlayerSkin : BasePlayerSkin
	{
		public CrystalPlayerSkin() :
			base(Type.Crystal)
		{
			titleText = "skin6";
			meshName = "AngelGemKnightMesh";
			materialName = "HeroCrystal";
			goldPrice = 6666L;

			BuffList.Add(new ShieldBuff(null, "BuffCrystal", "BuffCrystalExplode")
			{
				Modifier = 0.50f,
				ShieldColor = Color.FromIntRGB(166, 255, 255), ShieldReductionColor = Color.FromIntRGB(100, 200, 200),
				IsReactivating = false,
				StunningRangeOnDeactivate = 6f, StunningTimeOnDeactivate = 2f,
				ShieldDeactivateSound = "CrystalArmorBreak"
			});
		}
	}
}
