/*
 * A demon ranger enemy that throws axes. The shorter constructors chain into the full one with
 * zero vectors, and the full one sets the race, adds AxeThrowSkill and names the spawn and death
 * sounds.
 */
using Delta.Utilities;
using Delta.Utilities.Datatypes;
using Soulcraft.Skills.ActiveSkills.EnemySkills.Demon;

namespace Soulcraft.Entities.Units.Enemies.RangerEnemies
{
	[Android.Runtime.PreserveAttribute(AllMembers = true)]
    public class Axemaster : Ranger
    {
		//constructor
        public Axemaster()
            :this(Vector.Zero, Vector.Zero)
		{
		}
        public Axemaster(Vector setPosition)
			: this(setPosition, Vector.Zero)
		{
		}
        public Axemaster(Vector setPosition, Vector setOrientation)
			: base("Axemaster", setPosition, setOrientation)
        {
			Race = UnitRace.Demon;
			
			SkillSystem.AddSkill(new AxeThrowSkill(this));
			
			//sound-stuff
			spawnSoundName = "enmy_efx_demon_scream_axemaster";
			dieSoundName = "enmy_efx_demon_die_axemaster";
		}
    }
}
