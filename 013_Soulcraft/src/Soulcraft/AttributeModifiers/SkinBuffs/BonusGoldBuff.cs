using Soulcraft.Entities.Units;

namespace Soulcraft.AttributeModifiers.SkinBuffs
{
    /// <summary>
    /// Adds Modifier to the bonus gold percent; several of these buffs add together.
    /// </summary>
    public class BonusGoldBuff : BaseBuff
    {
        public BonusGoldBuff()
            : base("BonusGold", null, TargetType.SpellOnly)
        {
        }

        public override void ApplyValues(BuffProperties properties)
        {
            properties.BonusGoldPercent += Modifier;
        }
    }
}
