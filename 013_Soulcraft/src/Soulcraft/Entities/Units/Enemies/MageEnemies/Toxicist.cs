/*
 * A demon mage enemy whose one added skill is ToxicPoolSkill. The shorter constructors chain into
 * the full one, which sets the race, adds that skill, names the spawn and death sounds and makes
 * the unit immune to aggro.
 */
using BralaVan;
using Delta.Utilities;
using Delta.Utilities.Datatypes;
using Soulcraft.Skills.ActiveSkills.EnemySkills;
using Soulcraft.Skills.ActiveSkills.EnemySkills.Demon;

namespace Soulcraft.Entities.Units.Enemies.MageEnemies
{
	[Android.Runtime.PreserveAttribute(AllMembers = true)]
    public class Toxicist : Mage
    {
		//constructor
        public Toxicist()
            :this(Vector.Zero, Vector.Zero)
		{
		}
        public Toxicist(string setName, Vector setPosition)
			: this(setPosition, Vector.Zero)
		{
		}
        public Toxicist(Vector setPosition, Vector setOrientation)
			: base("Toxican", setPosition, setOrientation)
        {
			Race = UnitRace.Demon;
			
			SkillSystem.AddSkill(new ToxicPoolSkill(this));
			
			//sound-stuff
			spawnSoundName = "enmy_efx_demon_scream_toxicist";
			dieSoundName = "enmy_efx_demon_die_toxicist";
			
			ImmuneToAggro = true;
		}
    }
}
