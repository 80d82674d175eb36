/*
 * Builds a demon boss on Tank with a navigation help arrow, a regular lava web skill followed by
 * the boss version, and spider spawn and death sounds.
 */
using Delta.Utilities.Datatypes;
using Soulcraft.Skills.ActiveSkills.EnemySkills.Demon;

namespace Soulcraft.Entities.Units.Enemies.BossEnemies
{
    [Android.Runtime.Preserve(AllMembers = true)]
    public class SpiderBoss : Tank
    {
        #region Constructor
        public SpiderBoss()
            : this(Vector.Zero, Vector.Zero)
        {
        }

        public SpiderBoss(Vector setPosition)
            : this(setPosition, Vector.Zero)
        {
        }

        public SpiderBoss(Vector setPosition, Vector setOrientation)
            : base("SpiderBoss", setPosition, setOrientation)
        {
            Race = UnitRace.Demon;
            IsBossUnit = true;
            helpArrowType = Soulcraft.Level.HelpArrowType.Navigation;
            
            SkillSystem.AddSkill(new LavaWebSkill(this));
            SkillSystem.AddSkill(new LavaWebBossSkill(this));
            
            // The spawn sound name is the same one GladiatorBoss uses.
            spawnSoundName = "Spider";
            dieSoundName = "SpiderDie";
        }
        #endregion        
    }
}
