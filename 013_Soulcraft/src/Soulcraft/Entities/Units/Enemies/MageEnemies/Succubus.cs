/*
 * Builds a demon mage that fights with TemptationSkill in place of a weapon, has spawn, death and
 * charge sounds, and is immune to aggro.
 */
using BralaVan;
using Delta.Utilities;
using Delta.Utilities.Datatypes;
using Soulcraft.Skills.ActiveSkills.EnemySkills.Demon;
using Soulcraft.Level;
using Soulcraft.Engine;

namespace Soulcraft.Entities.Units.Enemies.MageEnemies
{
	[Android.Runtime.PreserveAttribute(AllMembers = true)]
    public class Succubus : Mage
    {
		//constructor
        public Succubus()
            :this(Vector.Zero, Vector.Zero)
		{
		}
        public Succubus(Vector setPosition)
			: this(setPosition, Vector.Zero)
		{
		}
        public Succubus(Vector setPosition, Vector setOrientation)
			: base("Succubus", setPosition, setOrientation)
        {
			Race = UnitRace.Demon;
			
			// This runs before AddSkill, so the default weapon skill is gone and TemptationSkill
			// takes its place.
			SkillSystem.RemoveDefaultWeaponSkill();
			SkillSystem.AddSkill(new TemptationSkill(this));

			//sound-stuff
			spawnSoundName = "succubus_moan";
			dieSoundName = "enmy_efx_human_die_nurse";
			chargeSoundName = "wpn_emit_resurrection_channeling";
			
			ImmuneToAggro = true;
		}
    }
}
