using Delta.Utilities;
using Delta.Utilities.Datatypes;

using BralaVan;

using Soulcraft.AttributeModifiers;

using Soulcraft.Entities.Units;

namespace Soulcraft.AttributeModifiers.SpellBuffs
{
    /// <summary>
    /// Spell buff that periodically refills the energy of the character it affects.
    /// Stronger modifiers refill more energy per interval.
    /// </summary>
    public class EnergyRefillBuff : BaseBuff
    {
        /// <summary>
        /// Gets or sets the interval at which energy is given back to entity.
        /// </summary>
        public float Interval
        {
            get;
            set;
        }

        /// <summary>
        /// Default constructor for the <see cref="Soulcraft.AttributeModifiers.SpellBuffs.EnergyRefillBuff"/>.
        /// </summary>
        public EnergyRefillBuff() : this(null)
    	{
    	}

        /// <summary>
        /// Constructor for the <see cref="Soulcraft.AttributeModifiers.SpellBuffs.EnergyRefillBuff"/>.
        /// </summary>
        /// <param name="setCaster">Set the caster.</param>
        public EnergyRefillBuff(BaseUnit setCaster) : base("Energy Regeneration", setCaster, TargetType.SpellOnly)
        {
            Name = "";
            Description = "";
            Interval = 5f;
        }

        /// <summary>
        /// Tick this instance.
        /// </summary>
        public override void Tick()
        {
            base.Tick();

            // Energy is granted once per interval, five seconds by default, not every tick.
            if (Time.CheckEvery(Interval))
            {
                // The modifier is the amount itself, already scaled by the giver: the water booster
                // sets 5% of maximum energy, so with 200 energy each refill gives 10 energy.
                Target.IncreaseEnergy(Modifier, true);
            }
        }
    }
}
