/*
 * Builds a demon boss on Rogue, using the "GiantBatBoss" base name, with a navigation help arrow,
 * three boss skills (melee, fly stun and seismic wave, in that order) and its sound names.
 */
using Delta.Utilities.Datatypes;
using Soulcraft.Skills.ActiveSkills.EnemySkills.Demon;

namespace Soulcraft.Entities.Units.Enemies.BossEnemies
{
    [Android.Runtime.Preserve(AllMembers = true)]
    public class ShockWingBoss : Rogue
    {
        #region Constructor
        public ShockWingBoss()
            : this(Vector.Zero, Vector.Zero)
        {
        }

        public ShockWingBoss(Vector setPosition)
            : this(setPosition, Vector.Zero)
        {
        }

        public ShockWingBoss(Vector setPosition, Vector setOrientation)
            : base("GiantBatBoss", setPosition, setOrientation)
        {
            Race = UnitRace.Demon;
            IsBossUnit = true;

            helpArrowType = Soulcraft.Level.HelpArrowType.Navigation;

            SkillSystem.AddSkill(new WingedBruteMeeleBossSkill(this));
            SkillSystem.AddSkill(new WingedBruteFlyStunBossSkill(this));
            SkillSystem.AddSkill(new SeismicWaveBossSkill(this));
            
            spawnSoundName = "suicide_guy_running";
            dieSoundName = "wpn_hit_snapper";
            AttackSoundName = "wpn_hit_bite_doubble";
            // The hit sound is set to an empty name, unlike most other bosses here.
            HitSoundName = "";
        }
        #endregion
    }
}
