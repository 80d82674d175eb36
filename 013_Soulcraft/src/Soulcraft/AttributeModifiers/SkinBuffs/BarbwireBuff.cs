/*
 * Adds the buff's Modifier to the target's BarbwireDamage through ApplyValues, and asks the
 * preloader for one BuffThorns effect along with whatever the base buff preloads.
 */
using Delta.Utilities.Xml;
using Soulcraft.Engine;
using Soulcraft.Entities.Units;

namespace Soulcraft.AttributeModifiers.SkinBuffs
{
    public class BarbwireBuff : BaseBuff
    {
        public BarbwireBuff()
            : base("Barbwire", null, TargetType.SpellOnly)
        {
        }

        #region Overridden methods
        public override void ApplyValues(BuffProperties properties)
        {
            // Uses += so this value adds to whatever other buffs have already put into
            // BarbwireDamage.
            properties.BarbwireDamage += Modifier;
        }

        public override void GetPreloadData(PreloadData data)
        {
            base.GetPreloadData(data);
            data.AddEffect("BuffThorns", 1);
        }
        #endregion
    }
}
