/*
 * Sets up the SwiftWing player skin: its title text key, mesh and material names, and a gold price
 * of zero.
 */
using Soulcraft.Skills.Shapes;
using Delta.Utilities.Datatypes;

namespace Soulcraft.Entities.Units.Skins.PlayerSkins
{
	public class SwiftWingPlayerSkin : BasePlayerSkin
	{
		public SwiftWingPlayerSkin () : base(Type.SwiftWing)
		{
			titleText = "skin10";
			meshName = "AngelSwiftWingMesh";
			materialName = "HeroBasic";
			goldPrice = 0;
		}
	}
}
