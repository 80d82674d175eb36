/*
 * Builds a demon boss on Mage with a navigation help arrow, a single triple burning ball skill,
 * and its spawn and death sounds.
 */
using Delta.Utilities.Datatypes;
using Soulcraft.Skills.ActiveSkills.EnemySkills.Demon;

namespace Soulcraft.Entities.Units.Enemies.BossEnemies
{
    [Android.Runtime.Preserve(AllMembers = true)]
    public class WarlockBoss : Mage
    {
        #region Constructor
        public WarlockBoss()
            : this(Vector.Zero, Vector.Zero)
        {
        }

        public WarlockBoss(Vector setPosition)
            : this(setPosition, Vector.Zero)
        {
        }

        public WarlockBoss(Vector setPosition, Vector setOrientation)
            : base("WarlockBoss", setPosition, setOrientation)
        {
            Race = UnitRace.Demon;
            IsBossUnit = true;
            helpArrowType = Soulcraft.Level.HelpArrowType.Navigation;
            
            // This is the only skill this constructor adds.
            SkillSystem.AddSkill(new TripleBurningballSkill(this));
            
            spawnSoundName = "enmy_efx_demon_scream_firemage";
            dieSoundName = "enmy_efx_demon_die_firemage";
        }
        #endregion        
    }
}
