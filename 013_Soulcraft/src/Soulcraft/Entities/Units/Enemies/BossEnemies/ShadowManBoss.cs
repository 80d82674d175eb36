/*
 * Builds a demon boss on Rogue with a navigation help arrow, an attack skill and a stab skill, and
 * its spawn, death, attack and hit sound names.
 */
using Delta.Utilities.Datatypes;
using Soulcraft.Skills.ActiveSkills.EnemySkills.Demon;

namespace Soulcraft.Entities.Units.Enemies.BossEnemies
{
    [Android.Runtime.Preserve(AllMembers = true)]
    public class ShadowManBoss : Rogue
    {
        #region Constructor
        public ShadowManBoss()
            : this(Vector.Zero, Vector.Zero)
        {
        }

        public ShadowManBoss(Vector setPosition)
            : this(setPosition, Vector.Zero)
        {
        }

        public ShadowManBoss(Vector setPosition, Vector setOrientation)
            : base("ShadowManBoss", setPosition, setOrientation)
        {
            Race = UnitRace.Demon;
            IsBossUnit = true;

            helpArrowType = Soulcraft.Level.HelpArrowType.Navigation;

            SkillSystem.AddSkill(new ShadowManAttackBossSkill(this));
            SkillSystem.AddSkill(new ShadowStabBossSkill(this));

            spawnSoundName = "enmy_efx_demon_scream_shadow_man";
            dieSoundName = "enmy_efx_demon_die_shadow_man";
            // The attack sound reuses the same name as the spawn sound.
            AttackSoundName = "enmy_efx_demon_scream_shadow_man";
            HitSoundName = "wpn_hit_steel_flesh_1";
        }
        #endregion
    }
}
