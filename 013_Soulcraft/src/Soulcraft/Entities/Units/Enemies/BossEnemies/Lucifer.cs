/*
 * Builds a demon boss on Boss, using the "LuciferMedium" base name, with a navigation help arrow,
 * an attack skill followed by a volcano skill, and its spawn, death, attack and hit sound names.
 */
using Delta.Utilities.Datatypes;
using Soulcraft.Skills.ActiveSkills.EnemySkills.Demon;

namespace Soulcraft.Entities.Units.Enemies.BossEnemies
{
    [Android.Runtime.Preserve(AllMembers = true)]
    public class Lucifer : Boss
    {
        #region Constructor
        public Lucifer()
            : this(Vector.Zero, Vector.Zero)
        {
        }

        public Lucifer(Vector setPosition)
            : this(setPosition, Vector.Zero)
        {
        }

        public Lucifer(Vector setPosition, Vector setOrientation)
            : base("LuciferMedium", setPosition, setOrientation)
        {
            Race = UnitRace.Demon;
            IsBossUnit = true;

            helpArrowType = Soulcraft.Level.HelpArrowType.Navigation;

            // Add order fixes the attack skill at the earlier position in SkillSystem.Skills and
            // the volcano skill after it.
            SkillSystem.AddSkill(new LuciferAttackSkill(this));
            SkillSystem.AddSkill(new VolcanoSkill(this));

            spawnSoundName = "enmy_efx_demon_lucifer_voice";
            dieSoundName = "enmy_efx_demon_die_lucifer";
            AttackSoundName = "wpn_emit_lucifer_melee";
            HitSoundName = "wpn_hit_steel_flesh_3";
        }
        #endregion
    }
}
