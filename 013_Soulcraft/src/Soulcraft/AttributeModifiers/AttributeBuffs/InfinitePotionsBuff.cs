/*
 * Spell-only buff that sets its target's InfinitePotions flag while it runs and clears it on
 * Deactivate. It adds nothing to BuffProperties, and its name parts are empty, so it contributes
 * no words to a generated name.
 */
using Soulcraft.Entities.Units;
using Soulcraft.Helpers;
using Delta.Utilities.Helpers;
using Delta.UserInterface.I18n;

namespace Soulcraft.AttributeModifiers.AttributeBuffs
{
    public class InfinitePotionsBuff : BaseBuff
    {
        #region Constructors (2) 

        public InfinitePotionsBuff() : this(null)
        {

        }

        public InfinitePotionsBuff(BaseUnit setCaster)
            : base("Infinite Positions", setCaster, TargetType.SpellOnly)
        {
            Name = "";
            Description = "";
        }

        #endregion Constructors 

        #region Methods (4) 


        public override void Tick()
        {
            // The flag is set again on every tick, so it stays on for as long as the buff keeps
            // ticking.
            if (Target != null)
                Target.InfinitePotions = true;
        }

        public override void Deactivate()
        {
            // The flag is set to false outright, with no count of other sources. After that,
            // base.Deactivate finishes the shared teardown.
            if (Target != null)
                Target.InfinitePotions = false;

            base.Deactivate();
        }

        public override string GetNameSuffix()
        {
            return "";
        }

        public override string GetNamePrefix()
        {
            return "";
        }

        #endregion Methods 
    }
}
