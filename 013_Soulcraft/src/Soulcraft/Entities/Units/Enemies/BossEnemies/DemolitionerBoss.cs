/*
 * Builds a demon boss on Maniac with the boss effect hidden, a navigation help arrow, and an
 * explosion skill in place of the default weapon skill, plus its spawn and death sounds.
 */
using Delta.Utilities.Datatypes;
using Soulcraft.Level;
using Soulcraft.Skills.ActiveSkills.EnemySkills.Demon;

namespace Soulcraft.Entities.Units.Enemies.BossEnemies
{
    [Android.Runtime.Preserve(AllMembers = true)]
    public class DemolitionerBoss : Maniac
    {
        #region Constructor
        public DemolitionerBoss()
            : this(Vector.Zero, Vector.Zero)
        {
        }

        public DemolitionerBoss(Vector setPosition)
            : this(setPosition, Vector.Zero)
        {
        }

        public DemolitionerBoss(Vector setPosition, Vector setOrientation)
            : base("DemolitonerBoss", setPosition, setOrientation)
        {
            Race = UnitRace.Demon;
            IsBossUnit = true;
            HideBossEffect = true;

            helpArrowType = HelpArrowType.Navigation;
            
            // Removing the default weapon skill first leaves the explosion as the only skill this
            // constructor contributes.
            SkillSystem.RemoveDefaultWeaponSkill();
            SkillSystem.AddSkill(new ExplodeBossSkill(this));

            spawnSoundName = "enmy_efx_demon_scream_toxicist";
            dieSoundName = "enmy_efx_angel_scream_heavenly_knight_v1";
        }
        #endregion        
    }
}
