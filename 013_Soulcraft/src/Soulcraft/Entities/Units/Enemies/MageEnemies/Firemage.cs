/*
 * A demon mage enemy that casts fireballs: both shorter constructors forward zero position or
 * orientation to the full one, which sets the race, adds FireballSkill and names the spawn and
 * death sounds.
 */
using BralaVan;
using Delta.Utilities;
using Delta.Utilities.Datatypes;
using Soulcraft.Skills.ActiveSkills.EnemySkills.Demon;

namespace Soulcraft.Entities.Units.Enemies.MageEnemies
{
	[Android.Runtime.PreserveAttribute(AllMembers = true)]
    public class Firemage : Mage
    {
		//constructor
        public Firemage()
            :this(Vector.Zero, Vector.Zero)
		{
		}
        public Firemage(Vector setPosition)
			: this(setPosition, Vector.Zero)
		{
		}
        public Firemage(Vector setPosition, Vector setOrientation)
			: base("Firemage", setPosition, setOrientation)
        {
			Race = UnitRace.Demon;
			
			SkillSystem.AddSkill(new FireballSkill(this));

			//sound-stuff
			spawnSoundName = "enmy_efx_demon_scream_firemage";
			dieSoundName = "enmy_efx_demon_die_firemage";
		}
    }
}
