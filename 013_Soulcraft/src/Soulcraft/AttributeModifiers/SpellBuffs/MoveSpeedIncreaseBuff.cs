/*
 * Raises movement speed. Tick adds Modifier to the target's MovementSpeed each time it runs with a
 * target, and Deactivate subtracts Modifier once before the base deactivates.
 */
using Soulcraft.Skills;

namespace Soulcraft.AttributeModifiers.SpellBuffs
{
    public class MoveSpeedIncreaseBuff : BaseBuff
    {
        #region Constructors (2)

        public MoveSpeedIncreaseBuff()
            : base("Move Speed Increase", null, TargetType.SpellOnly)
        {
        }

        public MoveSpeedIncreaseBuff(ICaster setCaster, 
        float setDuration, float setPercentage, string setEffectName)
            : base("Move Speed Increase", setCaster, setDuration, setPercentage, setEffectName, false, Level.SoulcraftLevel.EffectOffsetFromGround)
        {
			Name = "buff_movespeedinc";
			ShortName = "buff_movespeedinc_short";
			Description = "buff_movespeedinc_desc";
		}

        #endregion Constructors 

        #region Methods (2)

        public override void Tick()
        {
            base.Tick();

            if (Target != null)
            {
                // Applied on every tick rather than once, and only while a target is held.
                Target.BuffProperties.MovementSpeed += Modifier;
            }
        }

		public override void Deactivate()
        {
			if (Target != null)
			{
				// Removes one Modifier's worth before base.Deactivate runs, while Target is still
				// read here.
				Target.BuffProperties.MovementSpeed -= Modifier;
			}

			base.Deactivate();
        }

        #endregion Methods 
    }
}
