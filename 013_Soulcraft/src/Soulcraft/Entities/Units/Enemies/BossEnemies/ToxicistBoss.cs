/*
 * Builds a demon boss on Mage, using the "ToxicanBoss" base name, with a navigation help arrow, a
 * single toxic pool skill, and its spawn and death sounds.
 */
using Delta.Utilities.Datatypes;
using Soulcraft.Skills.ActiveSkills.EnemySkills;

namespace Soulcraft.Entities.Units.Enemies.BossEnemies
{
    [Android.Runtime.Preserve(AllMembers = true)]
    public class ToxicistBoss : Mage
    {
        #region Constructor
        public ToxicistBoss()
            : this(Vector.Zero, Vector.Zero)
        {
        }

        /// <summary>
        /// The name argument is not used; only the position is passed on, with a zero orientation.
        /// </summary>
        public ToxicistBoss(string setName, Vector setPosition)
            : this(setPosition, Vector.Zero)
        {
        }

        public ToxicistBoss(Vector setPosition, Vector setOrientation)
            : base("ToxicanBoss", setPosition, setOrientation)
        {
            Race = UnitRace.Demon;
            IsBossUnit = true;
            helpArrowType = Soulcraft.Level.HelpArrowType.Navigation;

            SkillSystem.AddSkill(new ToxicPoolBossSkill(this));
            
            spawnSoundName = "enmy_efx_demon_scream_toxicist";
            dieSoundName = "enmy_efx_demon_die_toxicist";
        }

        #endregion

    }
}
