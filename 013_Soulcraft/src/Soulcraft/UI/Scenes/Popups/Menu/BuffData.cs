/*
 * Pairs a buff with a modifier value and gets its display text by passing that modifier to the
 * buff.
 */
using Soulcraft.AttributeModifiers;

namespace Soulcraft.UI.Scenes.Popups.Menu
{
	public class BuffData
	{
		public BaseBuff RealBuff;
		public float Modifier;

		public BuffData(BaseBuff realBuff, float modifier)
		{
			RealBuff = realBuff;
			Modifier = modifier;
		}

		public string GetDisplayValue()
		{
			return RealBuff.GetDisplayValue(Modifier);
		}
	}
}
