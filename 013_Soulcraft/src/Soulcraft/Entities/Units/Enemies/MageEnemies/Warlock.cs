using Delta.Utilities.Datatypes;
using Soulcraft.Skills.ActiveSkills.EnemySkills.Demon;

namespace Soulcraft.Entities.Units.Enemies.MageEnemies
{
    /// <summary>
    /// Demon mage whose only skill is a burning ball; the warlock boss throws three of them.
    /// </summary>
    [Android.Runtime.Preserve(AllMembers = true)]
    public class Warlock : Mage
    {
        #region Constructor
        public Warlock()
            : this(Vector.Zero, Vector.Zero)
        {
        }

        public Warlock(Vector setPosition)
            : this(setPosition, Vector.Zero)
        {
        }

        public Warlock(Vector setPosition, Vector setOrientation)
            : base("Warlock", setPosition, setOrientation)
        {
            Race = UnitRace.Demon;

            SkillSystem.AddSkill(new BurningballSkill(this));

            spawnSoundName = "enmy_efx_demon_scream_firemage";
            dieSoundName = "enmy_efx_demon_die_firemage";
        }
        #endregion
    }
}
