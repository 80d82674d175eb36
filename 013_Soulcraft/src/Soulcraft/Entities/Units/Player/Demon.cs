/*
 * Defines the demon player hero: it uses the DemonHero_LOD001 model and sets fixed starting stats
 * and race in its constructor.
 */
using Delta.Utilities.Datatypes;
using Soulcraft.Engine;
using Soulcraft.Level;

namespace Soulcraft.Entities.Units.Player
{
    [Android.Runtime.Preserve(AllMembers = true)]
    public class Demon : BasePlayer
    {
        #region Constructor
        public Demon()
            : this(Vector.Zero, Vector.Zero)
        { }

        public Demon(Vector setPosition)
            : this(setPosition, Vector.Zero)
        { }

        public Demon(Vector setPosition, Vector setOrientation)
            : base("DemonHero_LOD001", setPosition, setOrientation)
        {
            // normal stats
            Health = BaseHealth = 600;
            // Current and maximum values start equal, so the hero begins with full health and
            // energy.
            MaxHealth = 600;
            Energy = BaseEnergy = 700;
            MaxEnergy = 700;
            AttackRange = 10;
            BaseDamage = 30;
            // Base and current attack and move speeds start out matching.
            BaseAttackSpeed = AttackSpeed = 1.7f;
            BaseMoveSpeed = MoveSpeed = 3.0f;

            Race = UnitRace.Demon;
        }

        #endregion
    }
}
