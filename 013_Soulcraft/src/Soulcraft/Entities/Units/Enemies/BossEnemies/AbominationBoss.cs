/*
 * Builds a demon boss on Tank with a navigation help arrow, two boss skills, its spawn, death,
 * attack and hit sounds, and a level shake that runs when it dies directly.
 */
using Delta.Utilities.Datatypes;
using Soulcraft.Engine;
using Soulcraft.Level;
using Soulcraft.Skills.ActiveSkills.EnemySkills.Demon;

namespace Soulcraft.Entities.Units.Enemies.BossEnemies
{
    [Android.Runtime.Preserve(AllMembers = true)]
    public class AbominationBoss : Tank
    {
        #region Constructor
        public AbominationBoss()
            : this(Vector.Zero, Vector.Zero)
        {
        }

        public AbominationBoss(Vector setPosition)
            : this(setPosition, Vector.Zero)
        {
        }

        public AbominationBoss(Vector setPosition, Vector setOrientation)
            : base("AbominationBoss", setPosition, setOrientation)
        {
            Race = UnitRace.Demon;
            IsBossUnit = true;
            helpArrowType = Soulcraft.Level.HelpArrowType.Navigation;

            // Skills are stored in the order they are added, which sets their positions in
            // SkillSystem.Skills.
            SkillSystem.AddSkill(new AbnominationAttackBossSkill(this));
            SkillSystem.AddSkill(new SlowingChainsBossSkill(this));

            spawnSoundName = "enmy_efx_demon_scream_abomination";
            dieSoundName = "enmy_efx_demon_die_abomination";
            AttackSoundName = "wpn_emit_hammer";
            HitSoundName = "wpn_hit_steel_flesh_1";
        }
        #endregion

        public override void OnDeathDirect(BaseUnit killer, Damage damage)
        {
            base.OnDeathDirect(killer, damage);

            // Runs after the base death handling, so the shake (arguments 1, 1 and 2) follows the
            // normal death logic.
            SoulcraftLevel.AddShake(1f, 1f, 2f);
        }

    }
}
