/*
 * Pairs an attribute buff with a float modifier in two public fields that the constructor sets and
 * callers can overwrite.
 */
using Soulcraft.AttributeModifiers;

namespace Soulcraft.UI.Widgets.ItemDetailWidgets
{
    public class BuffData
    {
        public BaseAttributeBuff RealBuff;
        public float Modifier;

        public BuffData(BaseAttributeBuff realBuff, float modifier)
        {
            this.RealBuff = realBuff;
            this.Modifier = modifier;
        }
    }
}
